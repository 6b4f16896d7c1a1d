/*
 * Advances an actor and re-picks its nearest battle target every 50 advances, or sooner when it
 * has none.
 */
using System.Drawing;

namespace Battle
{
	public class Outlaw : Actor
	{
		private int ticks;

		public Outlaw(Battle battle, Point position)
			: base(battle, position)
		{
		}

		public override void Advance()
		{
			base.Advance();
			ticks--;
			// Ticks starts at zero, so the first advance always picks a target.
			if (ticks <= 0 || target == null)
			{
				target = battle.GetNearestTarget(this);
				ticks = 50;
			}
		}
	}
}
