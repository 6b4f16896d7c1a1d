using System;
using System.Collections;
using System.Drawing;

namespace Battle
{
	/// <summary>
	/// Class that handles the battle.
	/// </summary>
	public class Battle
	{
		private Terrain terrain;
		private ArrayList knights;
		private ArrayList outlaws;
		/// <summary>
		/// This holds actors reported by ActorDefeated until the next CleanUp.
		/// </summary>
		private ArrayList actorsToRemove;
		/// <summary>
		/// This is a subset of knights. CleanUp drops defeated knights from it as well.
		/// </summary>
		private ArrayList selectedKnights;
		private Random random;

		#region Initialization

		public Battle(int terrainSize, int knightCount, int outlawCount)
		{
			// Create terrain
			terrain = new Terrain(terrainSize);

			// Create list of actors
			knights = new ArrayList();
			outlaws = new ArrayList();
			actorsToRemove = new ArrayList();
			selectedKnights = new ArrayList();
			random = new Random();

			// Outlaws start from the bottom
			for (int i = 0; i < outlawCount; i ++)
			{
				// Random.Next excludes its upper bound, so outlaws spawn in [size - size/3, size -
				// 2] on both axes. For size 30 that is 20..28, which keeps them off the last row
				// and column.
				Point position = new Point(random.Next(terrainSize - terrainSize / 3, terrainSize - 1), random.Next(terrainSize - terrainSize / 3, terrainSize - 1));
				// This retries until it finds a free cell, so the bottom region must contain at
				// least one non-obstacle cell or the loop never ends.
				while (terrain.Obstacles[position.X, position.Y])
					position = new Point(random.Next(terrainSize - terrainSize / 3, terrainSize - 1), random.Next(terrainSize - terrainSize / 3, terrainSize - 1));
				outlaws.Add(new Outlaw(this, position));
			}
			// Knights start from the top
			for (int i = 0; i < knightCount; i ++)
			{
				// Knights spawn in [1, size/3 - 1]. For size 30 that is 1..9. If size/3 is below
				// 1, Random.Next throws, so terrainSize must be at least 3.
				Point position = new Point(random.Next(1, terrainSize / 3), random.Next(1, terrainSize / 3));
				while (terrain.Obstacles[position.X, position.Y])
					position = new Point(random.Next(1, terrainSize / 3), random.Next(1, terrainSize / 3));
				knights.Add(new Knight(this, position));
			}
		}

		#endregion

		#region Selection and Ordering

		/// <summary>
		/// Select a knight on the given coordinates.
		/// </summary>
		/// <param name="coordinates"></param>
		/// <returns></returns>
		public bool SelectKnight(Point coordinates, bool keepSelection)
		{
			// The knight is placed between its cell and NextCell by ActionProgress. The hit test
			// compares squared distance with 1, so a click within one cell of that point selects
			// it without a square root.
			PointF position;

			// Search for a knight
			foreach (Knight knight in knights)
			{
				// Get knight coordinates
				position = new PointF();
				position.X = knight.Position.X + (knight.NextCell.X - knight.Position.X) * knight.ActionProgress;
				position.Y = knight.Position.Y + (knight.NextCell.Y - knight.Position.Y) * knight.ActionProgress;

				// Check if knight coordinates are in radius
				if ((position.X - coordinates.X) * (position.X - coordinates.X) + (position.Y - coordinates.Y) * (position.Y - coordinates.Y) < 1)
				{
					// If not keep selection, clear the selection
					if (!keepSelection)
					{
						// Without keepSelection, the first knight hit becomes the only selection.
						// Later overlapping knights are ignored.
						selectedKnights.Clear();
						selectedKnights.Add(knight);
					}
					// If knight already selected, unselect it
					else if (selectedKnights.Contains(knight))
						selectedKnights.Remove(knight);
					// Else make a new knight selection
					else
						selectedKnights.Add(knight);

					// Return success
					return true;
				}
			}

			// Return failed
			return false;
		}

		/// <summary>
		/// Select a region of knights.
		/// </summary>
		/// <param name="region"></param>
		/// <returns></returns>
		public bool SelectRegion(Rectangle region, bool keepSelection)
		{
			// The selection is cleared even when no knight lies in the region. The result only
			// reports whether any knight was found.
			bool added = false;

			// If not keep selection, clear the selection
			if (!keepSelection)
				selectedKnights.Clear();

			// Check each knight
			foreach (Knight knight in knights)
			{
				PointF position = new PointF();

				// Get knight position
				position.X = knight.Position.X + (knight.NextCell.X - knight.Position.X) * knight.ActionProgress;
				position.Y = knight.Position.Y + (knight.NextCell.Y - knight.Position.Y) * knight.ActionProgress;

				// Add that knight in the selection if in the selection region
				if (position.X >= region.Left && position.Y >= region.Top && position.X <= region.Right && position.Y <= region.Bottom)
				{
					// Rectangle bounds are treated as inclusive on all four sides here.
					selectedKnights.Add(knight);
					added = true;
				}
			}
			return added;
		}

		/// <summary>
		/// Order the selected knights.
		/// </summary>
		/// <param name="target"></param>
		public void IssueOrder(Point target)
		{
			// Check each outlaw to see if this is the target
			foreach (Outlaw outlaw in outlaws)
			{
				PointF position = new PointF();
				
				// Get outlaw position
				position.X = outlaw.Position.X + (outlaw.NextCell.X - outlaw.Position.X) * outlaw.ActionProgress;
				position.Y = outlaw.Position.Y + (outlaw.NextCell.Y - outlaw.Position.Y) * outlaw.ActionProgress;

				// If clicked on this outlaw, set this outlaw as target of selected knights
				if ((position.X - target.X) * (position.X - target.X) + (position.Y - target.Y) * (position.Y - target.Y) < 1)
				{
					// Clicking an outlaw takes precedence over the cell beneath it. The return
					// stops it from also becoming a move order.
					foreach (Knight knight in selectedKnights)
						knight.SetTarget(outlaw);
					return;
				}
			}
			// Else set target cell
			if (!terrain.Obstacles[target.X, target.Y])
			{
				// An order onto an obstacle cell is ignored and leaves the knights' current orders
				// unchanged.
				foreach (Knight knight in selectedKnights)
					knight.SetTargetCell(target);
			}
		}

		#endregion

		#region Actions and events

		/// <summary>
		/// Stimulate allies (knights) in radius with a mood.
		/// </summary>
		/// <param name="center"></param>
		/// <param name="radius"></param>
		/// <param name="mood"></param>
		public void MoodCircle(Point center, float radius, KnightMood mood)
		{
			// For each knight check if in radius
			foreach (Knight knight in knights)
			{
				// Get the distance to the knight
				if (Math.Sqrt((knight.Position.X - center.X) * (knight.Position.X - center.X) + (knight.Position.Y - center.Y) * (knight.Position.Y - center.Y)) <= radius)
					// Stimulate the knight
					knight.MoodStimuli(mood);
			}
		}

		/// <summary>
		/// Get the number of knights in a radius around a knight.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="radius"></param>
		/// <returns></returns>
		public int GetKnightCount(Knight source, float radius)
		{
			// Zero as default
			int count = 0;

			// For each knight check if in radius
			foreach (Knight knight in knights)
			{
				// Excluding the source knight
				if (knight != source)
				{
					// Increase count if in radius
					if (Math.Sqrt((knight.Position.X - source.Position.X) * (knight.Position.X - source.Position.X) + (knight.Position.Y - source.Position.Y) * (knight.Position.Y - source.Position.Y)) <= radius)
						count ++;
				}
			}
			return count;
		}

		/// <summary>
		/// Get the number of outlaws in a radius around a knight.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="radius"></param>
		/// <returns></returns>
		public int GetOutlawCount(Knight source, float radius)
		{
			// Zero as default
			int count = 0;

			// For each outlaw check if in radius
			foreach (Outlaw outlaw in outlaws)
				// Increase count if in radius
				if (Math.Sqrt((outlaw.Position.X - source.Position.X) * (outlaw.Position.X - source.Position.X) + (outlaw.Position.Y - source.Position.Y) * (outlaw.Position.Y - source.Position.Y)) <= radius)
					count ++;
			// There is no state filter, so dying outlaws still count.
			return count;
		}

		/// <summary>
		/// Get the nearest target for an attacking outlaw.
		/// </summary>
		/// <param name="outlaw"></param>
		/// <returns></returns>
		public Knight GetNearestTarget(Outlaw outlaw)
		{
			// Maximum distance as default, null target
			float distance = float.MaxValue;
			// This returns null when there are no knights or all are dying.
			Knight result = null;

			// Search all knights for nearest one
			foreach (Knight knight in knights)
			{
				// Dying knights cannot be targets
				if (knight.State != ActorAction.Dying)
				{
					// Calculate distance
					float curDistance = (knight.Position.X - outlaw.Position.X) * (knight.Position.X - outlaw.Position.X) + (knight.Position.Y - outlaw.Position.Y) * (knight.Position.Y - outlaw.Position.Y);
					// Squared distances keep the same order as real ones, so no square root is
					// needed. Strict < keeps the earlier knight on ties.
					if (curDistance < distance)
					{
						// Update nearest target
						distance = curDistance;
						result = knight;
					}
				}
			}
			// Return result
			return result;
		}

		/// <summary>
		/// Get the nearest target for an attacking knight.
		/// </summary>
		/// <param name="knight"></param>
		/// <returns></returns>
		public Outlaw GetNearestTarget(Knight knight)
		{
			// Maximum distance as default, null target
			float distance = float.MaxValue;
			Outlaw result = null;

			// Search all outlaws for nearest one
			foreach (Outlaw outlaw in outlaws)
			{
				// Dying outlaws cannot be targets
				if (outlaw.State != ActorAction.Dying)
				{
					// Calculate distance
					float curDistance = (knight.Position.X - outlaw.Position.X) * (knight.Position.X - outlaw.Position.X) + (knight.Position.Y - outlaw.Position.Y) * (knight.Position.Y - outlaw.Position.Y);
					// The same rule applies as for outlaws: squared distance, the first outlaw
					// wins ties, and the result is null if none qualify.
					if (curDistance < distance)
					{
						// Update nearest target
						distance = curDistance;
						result = outlaw;
					}
				}
			}
			// Return result
			return result;
		}

		/// <summary>
		/// Generate an event with a given propability.
		/// </summary>
		/// <param name="probability"></param>
		/// <returns></returns>
		public bool GenerateEvent(float probability)
		{
			// NextDouble lies in [0, 1), so a probability of 0 never fires and 1 or more always
			// fires.
			return random.NextDouble() < probability;
		}

		/// <summary>
		/// Handle death of an actor.
		/// </summary>
		/// <param name="source"></param>
		public void ActorDefeated(Actor source)
		{
			// If a knight has died
			if (source is Knight)
			{
				// Check each other knight to see if it needs to be notified
				foreach (Knight knight in knights)
				{
					// A dead knight is excluded from its own notification. Only knights within 5
					// cells are told, along with the distance.
					if (knight != source)
					{
						// Calculate distance
						float radius = (float)Math.Sqrt((knight.Position.X - source.Position.X) * (knight.Position.X - source.Position.X) + (knight.Position.Y - source.Position.Y) * (knight.Position.Y - source.Position.Y));
						if (radius <= 5)
							// Notify knight
							knight.AllyDefeated(radius);
					}
				}
			}
			// Else if an outlaw has died
			else if (source is Outlaw)
			{
				// Check each knight to see if it needs to be notified
				foreach (Knight knight in knights)
				{
					// Calculate distance
					float radius = (float)Math.Sqrt((knight.Position.X - source.Position.X) * (knight.Position.X - source.Position.X) + (knight.Position.Y - source.Position.Y) * (knight.Position.Y - source.Position.Y));
					if (radius <= 5)
						// Notify knight
						knight.EnemyDefeated(radius);
				}
			}

			// Schedule removal of actor
			actorsToRemove.Add(source);
		}

		/// <summary>
		/// Advance units.
		/// </summary>
		public void Advance()
		{
			// Advance each knight
			foreach (Actor actor in Knights)
				actor.Advance();
			
			// Advance each outlaw
			foreach (Actor actor in Outlaws)
				actor.Advance();

			// Remove dead units
			CleanUp();
		}

		/// <summary>
		/// Remove dead units.
		/// </summary>
		public void CleanUp()
		{
			// Defeated actors are only removed here, after both advance loops, because removing
			// from an ArrayList while a foreach walks it throws InvalidOperationException.
			foreach (Actor actor in actorsToRemove)
			{
				// Remove outlaw
				if (actor is Outlaw)
					outlaws.Remove(actor);
				// Remove knight
				else if (actor is Knight)
				{
					knights.Remove(actor);
					// Remove it from selection
					if (selectedKnights.Contains(actor))
						selectedKnights.Remove(actor);
				}
			}
			// Both checks run, so if both sides are empty, Done(false) is called before
			// Done(true).
			actorsToRemove.Clear();

			// Check if knights exist
			if (knights.Count <= 0)
				BattleForm.Done(false);
			// Check if outlaws exist
			if (outlaws.Count <= 0)
				BattleForm.Done(true);
		}

		#endregion

		#region Accessors

		/// <summary>
		/// Get battle terrain.
		/// </summary>
		public Terrain Terrain
		{
			get
			{
				return terrain;
			}
		}

		/// <summary>
		/// Get knights in battle.
		/// </summary>
		public ArrayList Knights
		{
			// These accessors return the live lists, not copies, so changes made by callers change
			// the battle directly.
			get
			{
				return knights;
			}
		}

		/// <summary>
		/// Get outlaws in battle.
		/// </summary>
		public ArrayList Outlaws
		{
			get
			{
				return outlaws;
			}
		}

		/// <summary>
		/// Get selected knights.
		/// </summary>
		public ArrayList SelectedKnights
		{
			get
			{
				return selectedKnights;
			}
		}

		#endregion
	}
}
