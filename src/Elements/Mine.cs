/*
 * Mine yields ore once per year, since the base class clears workedAt on each year change. It
 * needs ore-deposit land.
 */
namespace Elements
{
	public class Mine : Building, IWorkable
	{
		public Mine(Manor manor) : base(manor)
		{
		}

		public override LandType Requirement
		{
			get
			{
				return LandType.OreDeposits;
			}
		}

		public override Goods Work()
		{
			if(this.workedAt)
			{
				World.ActiveWorld.ForceMessage("Serfs are not going to work at Mine more than once this year.");
				return null;
			}
			this.workedAt = true;
			// Serf count times mood times 0.05 is truncated. For example, a product of 200 gives
			// 10 as GenerateValue's second argument.
			return new Ore(World.ActiveWorld.GenerateValue(1, (int)(this.manor.SerfCount * this.manor.SerfMood*0.05)));
		}

		public override int RequiredWood
		{
			get
			{
				return 35;
			}
		}
	}
}
