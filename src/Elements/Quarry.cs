namespace Elements
{
	public class Quarry : Building, IWorkable
	{
		
		//Quarry can only be built on a stonefield
		public Quarry(Manor manor) : base(manor)
		{
		}

		public override LandType Requirement
		{
			get
			{
				return LandType.Stonefield;
			}
		}

		//serfs work at the quarry to produce stone
		public override Goods Work()
		{
			//If the serfs has worked this period then throw a forcemessage since no more labouring is allowed this period. 
			if(this.workedAt)
			{
				World.ActiveWorld.ForceMessage("Serfs are not going to work at Quarry more than once this year.");
				return null;
			}
			// The flag is set before producing, and only the yearly reset in Building clears it.
			this.workedAt = true;
			//Return a quantity of stone that depends on the serf count and serf mood
			return new Stone(World.ActiveWorld.GenerateValue(1, (int)(this.manor.SerfCount * this.manor.SerfMood*0.08)));
		}

		public override int RequiredWood
		{
			get
			{
				return 25;
			}
		}
	}
}
