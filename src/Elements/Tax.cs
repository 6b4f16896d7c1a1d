/*
 * Holds one tax setting: a fractional share of output plus four Wealth charges, all bounded by the
 * shared DefaultTax and MaxTax instances. Each Increase or Decrease method moves one value by the
 * gap between those bounds divided by TaxSteps and then clamps it. A value therefore reaches the
 * maximum from the default in two steps. Save and Load handle the same five values in the same
 * order.
 */
using System.IO;

namespace Elements
{
	/// <summary>
	/// Defines the levy of taxes. Used by churches and your's lord.
	/// </summary>
	public class Tax
	{
		/// <summary>
		/// Static initializers run in text order, so DefaultTax exists before MaxTax. Every step
		/// size and clamp reads both, so their values set the range for all Tax objects.
		/// </summary>
		public static Tax DefaultTax = Tax.Default();

		public static Tax MaxTax = Tax.Max();

		/// <summary>
		/// The step size is (maximum - default) / TaxSteps.
		/// </summary>
		public const int TaxSteps = 2;

		private float outputPart;
		public float OutputPart { get{return this.outputPart;} }

		private Wealth millUsage;
		public Wealth MillUsage { get{return this.millUsage;} }

		private Wealth bakeryUsage;
		public Wealth BakeryUsage { get{ return this.bakeryUsage;} }

		private Wealth courtCharge;
		public Wealth CourtCharge { get{ return this.courtCharge;} }

		private Wealth tenantChange;
		public Wealth TenantChange{ get{ return this.tenantChange;} }

		/// <summary>
		/// Each Wealth is rebuilt with Wealth.FromCoins from its Coins total instead of being
		/// assigned, and the output share is copied as is.
		/// </summary>
		public Tax Copy()
		{
			Tax t = new Tax();
			t.outputPart = this.outputPart;
			t.millUsage = Wealth.FromCoins(0,0, this.millUsage.Coins);
			t.bakeryUsage = Wealth.FromCoins(0,0, this.bakeryUsage.Coins);
			
			t.tenantChange = Wealth.FromCoins(0,0,this.tenantChange.Coins);
			t.courtCharge = Wealth.FromCoins(0, 0,this.courtCharge.Coins);
				
			return t;
		}

		private static Tax Default()
		{
			Tax t = new Tax();
			t.outputPart = 0.1f;
			t.millUsage = Wealth.FromCoins(0, 0, 4);
			t.bakeryUsage = Wealth.FromCoins(0, 0, 4);
			t.courtCharge = Wealth.FromCoins(1, 0, 0);
			t.tenantChange = Wealth.FromCoins(0, 10, 0);
			return t;
		}

		private static Tax Max()
		{
			Tax t = new Tax();
			t.outputPart = 0.3f;
			t.millUsage = Wealth.FromCoins(0, 0, 6);
			t.bakeryUsage = Wealth.FromCoins(0, 0, 6);
			t.courtCharge = Wealth.FromCoins( 2, 0, 0);
			t.tenantChange = Wealth.FromCoins(1, 0, 0);
			return t;
		}
		// --------------------------------------------
		public void Save(BinaryWriter writer)
		{
			// The float is widened to double here and narrowed back in Load; the five values must
			// be read in the order they are written.
			writer.Write((double)this.outputPart);
			this.millUsage.Save(writer);
			this.bakeryUsage.Save(writer);
			this.courtCharge.Save(writer);
			this.tenantChange.Save(writer);
		}

		// --------------------------------------------
		public void Load(BinaryReader reader)
		{
			this.outputPart = (float)reader.ReadDouble();
			this.millUsage.Load(reader);
			this.bakeryUsage.Load(reader);
			this.courtCharge.Load(reader);
			this.tenantChange.Load(reader);
		}

		public void IncreaseOutputPart()
		{
			// The step is (0.3 - 0.1) / 2 = 0.1, so 0.1 goes to 0.2 and then 0.3. The clamp
			// catches float rounding and any call past the maximum.
			this.outputPart += (Tax.MaxTax.OutputPart - Tax.DefaultTax.OutputPart)/ Tax.TaxSteps;

			if(this.outputPart > MaxTax.OutputPart)
				this.outputPart = MaxTax.OutputPart;
		}

		public void DecreaseOutputPart()
		{
			this.outputPart -= (Tax.MaxTax.OutputPart - Tax.DefaultTax.OutputPart)/ Tax.TaxSteps;

			// Lowering never goes below the default, so the default is also the minimum.
			if(this.outputPart < DefaultTax.OutputPart)
				this.outputPart = Tax.DefaultTax.OutputPart;
		}

		public void IncreaseMillUsage()
		{
			// Moves by half the gap between the default and maximum mill charge, then clamps to
			// the maximum.
			millUsage += (MaxTax.millUsage - DefaultTax.millUsage)*(1f/TaxSteps);

			if(millUsage > MaxTax.millUsage)
				millUsage = MaxTax.millUsage;
		}

		public void DecreaseMillUsage()
		{
			millUsage -= (MaxTax.millUsage - DefaultTax.millUsage)*(1f/TaxSteps);

			if(millUsage < DefaultTax.millUsage)
				millUsage = DefaultTax.millUsage;

		}
		public void IncreaseBakeryUsage()
		{
			bakeryUsage += (MaxTax.bakeryUsage - DefaultTax.bakeryUsage)* (1f/TaxSteps);

			if(bakeryUsage > MaxTax.bakeryUsage)
				bakeryUsage = MaxTax.bakeryUsage;
		}

		public void DecreaseBakeryUsage()
		{
			bakeryUsage -= (MaxTax.bakeryUsage - DefaultTax.bakeryUsage) * (1f/TaxSteps);

			if(bakeryUsage < DefaultTax.bakeryUsage)
				bakeryUsage = DefaultTax.bakeryUsage;
		}

		public void IncreaseTenantChange()
		{
			// Uses MultiplyWealth for the half step where the other charges use the * operator;
			// the step is still half the gap between the bounds.
			tenantChange += (MaxTax.TenantChange - DefaultTax.TenantChange).MultiplyWealth( 1f/TaxSteps);

			if(tenantChange > MaxTax.TenantChange)
				tenantChange = MaxTax.TenantChange;
		}

		public void DecreaseTenantChange()
		{
			tenantChange -= (MaxTax.TenantChange - DefaultTax.TenantChange).MultiplyWealth(1f/TaxSteps);

			if(tenantChange < DefaultTax.TenantChange)
				tenantChange = DefaultTax.TenantChange;
		}

		public void IncreaseCourtCharge()
		{
			courtCharge += (MaxTax.courtCharge - DefaultTax.courtCharge) * (1f/TaxSteps);

			if(courtCharge > MaxTax.courtCharge) 
				courtCharge = MaxTax.courtCharge;
		}
		
		public void DecreaseCourtCharge()
		{
			courtCharge -= (MaxTax.courtCharge - DefaultTax.courtCharge) *(1f/TaxSteps);

			if(courtCharge < DefaultTax.courtCharge)
				courtCharge = DefaultTax.courtCharge;
		}
	}
}
