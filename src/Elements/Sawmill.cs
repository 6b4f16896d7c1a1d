/*
 * Sawmill yields wood once per year and must stand on woods land. Its yield scales with serf count
 * and mood.
 */
namespace Elements
{
	public class Sawmill : Building, IWorkable
	{
		public Sawmill(Manor manor) : base(manor)
		{
		}

		public override LandType Requirement
		{
			get
			{
				return LandType.Woods;
			}
		}

		public override Goods Work()
		{
			if(this.workedAt)
			{
				World.ActiveWorld.ForceMessage("Serfs are not going to work at Sawmill more than once this year.");
				return null;
			}
			this.workedAt = true;
			// Serf count times mood times 0.07 is truncated. For example, a product of 200 gives
			// 14 as GenerateValue's second argument.
			return new Wood(World.ActiveWorld.GenerateValue(1, (int)(this.manor.SerfCount * this.manor.SerfMood * 0.07)));
		}

		public override int RequiredWood
		{
			get
			{
				return 30;
			}
		}
	}
}
