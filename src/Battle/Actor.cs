using System;
using System.Collections;
using System.Drawing;


namespace Battle
{
  /// <summary>
  /// Represents a player actor in the battle.
  /// </summary>
  public class Actor
  {
    #region Constructors

    /// <summary>
    /// Creates a new actor with the supplied parameters.
    /// </summary>
    /// <param name="battle">
    /// The battle instance.
    /// </param>
    /// <param name="position">
    /// Start cell.
    /// </param>
    public Actor(Battle battle, Point position)
    {
      // nextCell and targetCell start at the spawn cell. With no target, TargetReached is then
      // true, so the actor stays idle until SetTargetCell or SetTarget gives it somewhere to go.
      this.battle = battle;
      this.position = position;
      nextCell = position;
      targetCell = position;

      target = null;
      state = ActorAction.Idle;
      actionStep = 1;

      speed = 2;
      attack = 2;
      defence = 1;

      // The spawn cell is marked at once so other actors' obstacle checks see it. UpdateState
      // clears it when the actor leaves.
      battle.Terrain.Obstacles[position.X, position.Y] = true;
    }

    #endregion // Constructors


    #region Public methods

    /// <summary>
    /// Advances actions that are in effect.
    /// </summary>
    public virtual void Advance()
    {
      // Saved so that a state change made during this tick resets the animation at the end.
      ActorAction previousState = state;

      // An action completes only after progress passes 1. With step 1 that takes three ticks (0,
      // 1, 2, then complete); with the fighting step of 0.02 it takes roughly fifty.
      if (actionProgress <= 1)
      {
        actionProgress += actionStep;
      }
      else
      {
        actionProgress = 0;

        // The move is committed before ChangeState, so the next decision sees the cell just
        // entered.
        UpdateState();

        // Completed action
        ChangeState();
      }


      // Much faster due to faster swinging
      animationProgress += fightingActionStep;
      // Keeps animation progress in [0, 1) as long as the step is below 1.
      if (animationProgress >= 1)
      {
        animationProgress --;
      }

      if (state != previousState)
      {
        animationProgress = 0;
      }
    }

    #endregion // Public methods


    #region Protected methods

    /// <summary>
    /// Updates the current cell to what was the next cell.
    /// </summary>
    private void UpdateState()
    {
      // Clear obstacle info in old cell
      battle.Terrain.Obstacles[position.X, position.Y] = false;

      // Clearing before setting matters: while standing still, nextCell equals position, and that
      // cell must end up marked.
      position = nextCell;

      // Reserve obstacle info in new cell
      battle.Terrain.Obstacles[position.X, position.Y] = true;

      // Set target cell with target, so we can gather target cell just by using targetCell
      if (target != null)
      {
        // While chasing, targetCell trails the actor's own cell. If the target is later dropped,
        // TargetReached holds at once and the actor idles where it stands.
        targetCell = position;
      }
    }


    /// <summary>
    /// Changes to the next action step based on the current finished action.
    /// </summary>
    private void ChangeState()
    {
      // Dispatches on the action that just finished; each handler chooses the next state and
      // actionStep.
      switch (state)
      {
      case ActorAction.Idle:
        OnIdleActionComplete();
        break;

      case ActorAction.Moving:
        OnMovingActionComplete();
        break;

      case ActorAction.Striking:
        OnStrikingActionComplete();
        break;

      case ActorAction.Blocking:
        OnBlockingActionComplete();
        break;

      case ActorAction.Dying:
        OnDyingActionComplete();
        break;

      default:
        return;
      }
    }


    /// <summary>
    /// Invoked on the completion of the <see cref="ActorAction.Idle"/> action.
    /// </summary>
    private void OnIdleActionComplete()
    {
      // Generate new target if old was defeated
      if (target != null)
      {
        // A dying target is dropped instead of being fought again.
        if (target.State == ActorAction.Dying)
        {
          target = null;
        }
      }

      // With a target, reached means within one cell, diagonals included, of where the target is
      // heading.
      if (TargetReached())
      {
        if (target != null)
        {
          // Turns the target towards this actor, unless it is already engaged with an adjacent
          // target of its own.
          target.SetTarget(this);

          // Combat starts only with an idle target. Otherwise this actor stays idle and checks
          // again at its next completion.
          if (target.state == ActorAction.Idle)
          {
            // Assigned directly rather than through SetTarget, so the pairing holds even if the
            // target was engaged. Its path is dropped so it stops moving.
            target.target = this;
            target.path = null;

            // One side strikes and the other blocks; which is which is left to
            // battle.GenerateEvent(0.5f).
            if (battle.GenerateEvent(0.5f))
            {
              state = ActorAction.Striking;
              target.state = ActorAction.Blocking;
            }
            else
            {
              state = ActorAction.Blocking;
              target.state = ActorAction.Striking;
            }

            // Setup combat
            actionStep = fightingActionStep;
            // Both sides use the slow fighting step and start from zero progress (this actor's was
            // zeroed in Advance), so strike and block end at about the same time.
            target.actionStep = fightingActionStep;
            target.actionProgress = 0;

            SetDirectionTo(target.position);
            target.SetDirectionTo(position);
          }
        }
      }
      else
      {
        // Moving begins only with a non-empty path. Otherwise the actor stays idle and retries at
        // its next completion.
        FindPath();
        if (path != null)
        {
          if (path.Count > 0)
          {
            state = ActorAction.Moving;
          }
        }
      }
    }


    /// <summary>
    /// Invoked on the completion of the <see cref="ActorAction.Moving"/> action.
    /// </summary>
    private void OnMovingActionComplete()
    {
      // Recovery while moving
      hits = Math.Max(hits - defence, 0);

      // Target may have moved away from last found path
      if (TargetReached())
      {
        // Arrival stops the walk and restores the normal step.
        state = ActorAction.Idle;
        actionStep = 1;
        return;
      }

      if (path != null)
      {
        if (path.Count > 0)
        {
          // The ArrayList holds boxed Points.
          nextCell = (Point)path[0];
          // The next cell is taken. Give up this path and wait with step 0.2 before looking again,
          // about seven ticks instead of three.
          if (battle.Terrain.Obstacles[nextCell.X, nextCell.Y])
          {
            nextCell = position;
            path = null;
            state = ActorAction.Idle;
            actionStep = 0.2f;

            // Prevent a situation, where two actors are repelling from oneanother
            // by deleting their target cells, the recalcucated ones shuold be close enough
            // to one another to allow combat.
            if ((
                (position.X - targetCell.X)*(position.X - targetCell.X) +
                (position.Y - targetCell.Y)*(position.Y - targetCell.Y)
                ) < 5) // Distance squared.
            {
              // A squared distance under 5 means within two cells straight or one diagonal: (2,0)
              // gives 4, but (2,1) gives 5. That close, the current cell becomes the destination.
              targetCell = position;
            }
          }
          else
          {
            // Reserve obstacle info in first cell
            battle.Terrain.Obstacles[nextCell.X, nextCell.Y] = true;
            // The cell is reserved before the step starts, so no other actor can plan into it. The
            // cell being left stays marked until UpdateState.
            path.RemoveAt(0);

            // Use the direction as 2D
            SetDirectionTo(nextCell);

            // The step is sized so the whole move spans one action.
            actionStep = ProcessPath();
          }
        }
        else
        {
          // No way, return to idle
          FindPath();
          // The recursive call happens only with a non-empty path, so it either takes the step
          // branch or stops on arrival, going at most one level deep.
          if (path != null && path.Count > 0)
          {
            OnMovingActionComplete();
          }
          else
          {
            state = ActorAction.Idle;
            actionStep = 0.2f;
          }
        }
      }
      else
      {
        FindPath();
        if (path != null && path.Count > 0)
        {
          OnMovingActionComplete();
        }
        else
        {
          state = ActorAction.Idle;
          actionStep = 0.2f;
        }
      }
    }


    /// <summary>
    /// Finds a route path from current cell to target cell.
    /// </summary>
    private void FindPath()
    {
      if (target == null) // Copmuter path finding is free of fighting with enemy players
      {
        // Already at the destination: no new path is made, and the old one is left as it is.
        if (targetCell != position)
        {
          path = battle.Terrain.FindPath(position, targetCell);
        }
      }
      else
      {
        // Aims at the cell the target is moving into, not the one it is leaving.
        path = battle.Terrain.FindPath(position, target.NextCell);

        /*
         * We should approach the target only up to a desired distance.
         * Approaching the very target would lead to passing cells already
         * occupied with enemy actors, thus triggering fighting again.
         * Just a great deal of improper behaviour in the fight, with our
         * actors requiring avoiding of their targets.
         */
        if (path != null)
        {
          // Keeps two thirds of the route, rounded: 4 cells keep 3, 2 keep 1, 1 keeps 1, and 0
          // stays 0.
          int leftPathCount = (int)Math.Round(path.Count*2.0f/3);
          if (leftPathCount != path.Count)
          {
            path.RemoveRange(leftPathCount, Path.Count - leftPathCount);
          }
        }
      }
    }

    /// <summary>
    /// Sets the target cell and clears the target actor cache that might have been set before.
    /// </summary>
    /// <param name="cell">
    /// The target cell.
    /// </param>
    public void SetTargetCell(Point cell)
    {
      // Set the target only if not in a fight right now
      if (target == null || !TargetReached())
      {
        // Orders are ignored while engaged with an adjacent target. Otherwise the target is
        // dropped so TargetReached compares against the new cell.
        path = null;
        target = null;
        targetCell = cell;
      }
    }


    /// <summary>
    /// Sets the target actor and clears the current path.
    /// </summary>
    /// <param name="target">
    /// The target actor.
    /// </param>
    public void SetTarget(Actor target)
    {
      // Set the target only if not in a fight right now
      if (this.target == null || !TargetReached())
      {
        // The path is dropped so the next idle completion plans towards the new target.
        path = null;

        this.target = target;
      }
    }
    

    /// <summary>
    /// Invoked on the completion of the <see cref="ActorAction.Striking"/> action.
    /// </summary>
    private void OnStrikingActionComplete()
    {
      // The striker takes no damage. From idle it strikes again at its next completion if the pair
      // is still adjacent and the target is idle.
      state = ActorAction.Idle;
      actionStep = 1;
    }


    /// <summary>
    /// Invoked on the completion of the <see cref="ActorAction.Blocking"/> action.
    /// </summary>
    private void OnBlockingActionComplete()
    {
      // Damage is the attacker's attack value. From 0 hits at attack 2, the sixth blow takes hits
      // to 12 and starts dying.
      hits += target.attack;

      if (hits > 10)
      {
        state = ActorAction.Dying;
        // Roughly forty ticks of dying pass before ActorDefeated is called.
        actionStep = 0.025f;
      }
      else
      {
        state = ActorAction.Idle;
        actionStep = 1;
      }
    }


    /// <summary>
    /// Invoked on the completion of the <see cref="ActorAction.Dying"/> action.
    /// </summary>
    private void OnDyingActionComplete()
    {
      battle.ActorDefeated(this);
    }


    /// <summary>
    /// Checks if the target is reached (an adjacent cell when following an actor).
    /// </summary>
    private bool TargetReached()
    {
      if (target == null)
      {
        return position == targetCell;
      }
      else
      {
        // Chebyshev distance against the target's next cell: (3,3) to (4,4) counts as reached,
        // while (3,3) to (5,3) does not.
        int dx = Math.Abs(position.X - target.nextCell.X);
        int dy = Math.Abs(position.Y - target.nextCell.Y);

        int distance = Math.Max(dx, dy);

        return distance < 2;
      }
    }

    /// <summary>
    /// Sets the direction of the actor to live up to the supplied point.
    /// Angle-driven.
    /// </summary>
    /// <param name="point">
    /// The point to set direction to.
    /// </param>
    protected void SetDirectionTo(Point point)
    {
      Vector direction = new Vector(point.X - position.X, point.Y - position.Y, 0);
      direction.Normalize();

      // Acos gives 0 to 180 degrees, and negating when Y is positive spreads the angle over -180
      // to 180. For example, (0,1) gives -90 and (0,-1) gives 90. The integer cast truncates.
      facingAngle = (int)(Math.Acos(direction.X)*180.0/Math.PI);
      if (direction.Y > 0)
      {
        facingAngle *= -1;
      }
    }

    /// <summary>
    /// Processes the current path and returns the recalculated action step for
    /// speed and height considerations.
    /// </summary>
    /// <returns>
    /// The recalculated step value.
    /// </returns>
    protected float ProcessPath()
    {
      // Cost is the step length (1 straight, about 1.41 diagonal) plus twenty times the height
      // gain, divided by speed and scaled by 15. A flat diagonal at speed 2 gives 1.41 / 2 × 15 ≈
      // 10.6 ticks, a step of about 0.094. Downhill can push the cost to zero or below, hence the
      // floor of three ticks.
      float ticks = (float)Math.Sqrt((position.X - nextCell.X)*(position.X - nextCell.X) +
        (position.Y - nextCell.Y)*(position.Y - nextCell.Y));
      ticks +=
        (battle.Terrain.HeightMap[nextCell.X, nextCell.Y] - battle.Terrain.HeightMap[position.X, position.Y])*20;
      ticks /= speed;

      ticks *= 15;

      // Minimum move tick (FPS)
      ticks = Math.Max(3, ticks);

      return 1.0f/ticks;
    }

    #endregion // Protected methods


    #region Public properties

    /// <summary>
    /// Accesses the current cell position.
    /// </summary>
    public Point Position
    {
      get
      {
        return position;
      }
    }


    /// <summary>
    /// Accesses the next cell position.
    /// </summary>
    public Point NextCell
    {
      get
      {
        return nextCell;
      }
    }


    /// <summary>
    /// Accesses the target cell.
    /// </summary>
    public Point TargetCell
    {
      get
      {
        // With a target, this is the target's current cell, not the stored targetCell field.
        if (target == null)
        {
          return targetCell;
        }
        else
        {
          return target.Position;
        }
      }
    }


    /// <summary>
    /// Accesses the target actor.
    /// </summary>
    public Actor Target
    {
      get
      {
        return target;
      }
    }


    /// <summary>
    /// Accesses the action progress.
    /// </summary>
    public float ActionProgress
    {
      get
      {
        return actionProgress;
      }
    }


    /// <summary>
    /// Accesses the animation process.
    /// </summary>
    public float AnimationProgress
    {
      get
      {
        return animationProgress;
      }
    }


    /// <summary>
    /// Accesses the artificial angle.
    /// </summary>
    public int FacingAngle
    {
      get
      {
        return facingAngle;
      }
    }


    /// <summary>
    /// Accesses the action state.
    /// </summary>
    public ActorAction State
    {
      get
      {
        return state;
      }
    }


    /// <summary>
    /// Accesses the path queue.
    /// </summary>
    public ArrayList Path
    {
      get
      {
        return path;
      }
    }


    /// <summary>
    /// Accesses the attack power.
    /// </summary>
    public int Attack
    {
      get
      {
        return attack;
      }
    }


    /// <summary>
    /// Accesses the defence power.
    /// </summary>
    public int Defence
    {
      get
      {
        return defence;
      }
    }


    /// <summary>
    /// Accesses the moving speed.
    /// </summary>
    public int Speed
    {
      get
      {
        return speed;
      }
    }


    /// <summary>
    /// Accesses the hits.
    /// </summary>
    public int Hits
    {
      get
      {
        return hits;
      }
    }

    #endregion // Public properties


    #region Private fields

    /// <summary>
    /// Used for combat and animation; a combat action lasts roughly fifty ticks.
    /// </summary>
    private const float fightingActionStep = 0.02f;

    /// <summary>
    /// Current position.
    /// </summary>
    protected Point position;

    /// <summary>
    /// In-tick position.
    /// </summary>
    protected Point nextCell;


    // Target cell
    protected Point targetCell;

    // Path queue
    protected ArrayList path;

    // Target actor
    protected Actor target;

    // Destination cache
    protected Point destination;

    // Action flags
    protected ActorAction state;

    // Animation progress (for animation texture may hold various animations for the same action performed by an actor)
    protected float animationProgress;

    // Completion progress (according to this value - actual positions are interpolated for graphic visuality)
    protected float actionProgress;

    /// <summary>
    /// Added to actionProgress each tick. It is 1 normally, 0.2 while waiting, 0.02 in combat,
    /// 0.025 while dying, or the value from ProcessPath while moving.
    /// </summary>
    protected float actionStep;


    // Environment origin
    protected Battle battle;


    // Damage taken
    protected int hits;

    // Damage dealt to the enemy on a strike
    protected int attack;

    // Damage recovered on each move
    protected int defence;

    // Speed of movement
    protected int speed;

    /// <summary>
    /// Degrees from -180 to 180, set by SetDirectionTo.
    /// </summary>
    protected int facingAngle;

    #endregion // Private fields

  }
}
