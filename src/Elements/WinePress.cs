/*
 * WinePress produces a fixed amount of wine at most once per year, and only in September or
 * October.
 */
namespace Elements
{
	public class WinePress : Building, IWorkable
	{
		public WinePress(Manor manor) : base(manor)
		{
		}

		public override Goods Work()
		{
			if(this.workedAt)
			{
				World.ActiveWorld.ForceMessage("Wine was already produced this year.");
				return null;
			}

			// September yields 50 and October 40. In any other month workedAt stays false, so a
			// later try in season still works.
			switch(World.ActiveWorld.Date.Month)
			{
				case(Month.September):
					this.workedAt = true;
					return new Wine(50);

				case(Month.October):
					this.workedAt = true;
					return new Wine(40);

				default:
					World.ActiveWorld.ForceMessage("Wine can only be produced at September through October.");
					return null;
			}
		}

		public override int RequiredWood
		{
			get
			{
				return 40;
			}
		}

	}
}
