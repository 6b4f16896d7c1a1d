using System;
using System.Drawing;

namespace Battle
{
	#region Knight moods

	/// <summary>
	/// Mood in which a knight can be in.
	/// </summary>
	public enum KnightMood
	{
		Neutral, // Speed: 2, Attack: 2
		Rage,    // Speed: 3, Attack: 3
		Inspired, // Speed: 2, Attack: 3
		Fear     // Speed: 2, Attack: 1
	}

	#endregion

	/// <summary>
	/// Class with represents each knight.
	/// </summary>
	public class Knight : Actor
	{
		private KnightMood mood;
		private int ticks;

		#region Initialization

		public Knight(Battle battle, Point position) : base(battle, position)
		{
			mood = KnightMood.Neutral;
		}

		#endregion

		#region Actions

		/// <summary>
		/// Advance in game time.
		/// </summary>
		public override void Advance()
		{
			// Normal advance
			base.Advance();

			// Generate neutral mood event with small propability
			if (battle.GenerateEvent(0.003f))
				MoodStimuli(KnightMood.Neutral);

			// Every few ticks check in radius for outlaws
			ticks --;
			// ticks starts at 0, so the first Advance already looks for an outlaw; after that it
			// looks every 50 ticks.
			if (ticks <= 0)
			{
				// Only an idle knight without a target picks one up.
				if (state == ActorAction.Idle && target == null)
				{
					Outlaw target = battle.GetNearestTarget(this);
					if (target != null)
					{
						// A squared distance under 6 accepts offsets up to (2,1), which gives 5,
						// but not (2,2), which gives 8.
						if ((target.NextCell.X - Position.X) * (target.NextCell.X - Position.X) + (target.NextCell.Y - Position.Y) * (target.NextCell.Y - Position.Y) < 6)
							this.target = target;
					}
				}
				ticks = 50;
			}
		}

		/// <summary>
		/// Stimulate a new mood.
		/// </summary>
		/// <param name="mood"></param>
		public void MoodStimuli(KnightMood mood)
		{
			// Only speed and attack change, and defence stays as set. Speed feeds ProcessPath from
			// the next step on.
			this.mood = mood;
			switch (mood)
			{
				case KnightMood.Neutral:
					speed = 2; attack = 2; break;
				case KnightMood.Rage:
					speed = 3; attack = 3; break;
				case KnightMood.Inspired:
					speed = 2; attack = 3; break;
				case KnightMood.Fear:
					speed = 2; attack = 1; break;
			}
		}

		/// <summary>
		/// Notifies the knight that an ally has been defeated at specifed distance.
		/// </summary>
		/// <param name="radius"></param>
		public void AllyDefeated(float radius)
		{
			// d is GetOutlawCount minus GetKnightCount (both with 5), floored at zero. The chance
			// is (1 - e^-d) / (1 + radius): d = 1 gives 0.63 at radius 0 and about 0.13 at radius
			// 4, while d = 0 never triggers fear.
			int differential = Math.Max(battle.GetOutlawCount(this, 5) - battle.GetKnightCount(this, 5), 0);
			if (battle.GenerateEvent((float)(1 - Math.Exp(- differential)) / (1 + radius)))
				MoodStimuli(KnightMood.Fear);
		}

		/// <summary>
		/// Notifies the knight that an enemy has been defeated at specifed distance.
		/// </summary>
		/// <param name="radius"></param>
		public void EnemyDefeated(float radius)
		{
			// The surplus counts double here, so d = 2 at radius 0 already gives 0.86.
			int differential = 2 * Math.Max(battle.GetKnightCount(this, 5) - battle.GetOutlawCount(this, 5), 0);
			if (battle.GenerateEvent((float)(1 - Math.Exp(- differential)) / (1 + radius)))
				MoodStimuli(KnightMood.Inspired);
		}

		#endregion

		#region Accessors

		/// <summary>
		/// Get knight's mood.
		/// </summary>
		public KnightMood Mood
		{
			get
			{
				return mood;
			}
		}

		#endregion
	}
}
