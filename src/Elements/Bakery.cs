/*
 * Bakery turns flour into bread and charges the manor's bakery usage tax. Each call may also lower
 * serf mood when that tax is above the default.
 */
using System;

namespace Elements
{
	public class Bakery : Building
	{
		public Bakery(Manor manor) : base(manor)
		{
		}



		public Bread Bake(Flour flour)
		{
			if(flour == null)
			{
				throw new System.ArgumentException("Argument cannot be null");
			}

			Wealth tax = manor.Tax.BakeryUsage * flour.Count;
			manor.Treasury.AddWealth(tax);

			if(manor.Focused && tax > Wealth.Empty)
			{
				World.ActiveWorld.Message("Total tax of " + tax + " for the usage of the Bakery was collected.");
			}

			// The mood penalty scales from 0 at the default tax to 20 at the maximum, truncated by
			// the int cast. For example, with default 1, max 5 and current 3, the change is 20*2/4
			// = 10.
			if(manor.Tax.BakeryUsage > Tax.DefaultTax.BakeryUsage)
			{
				int change = (int)(20f * (manor.Tax.BakeryUsage.Coins - Tax.DefaultTax.BakeryUsage.Coins) /
					(Tax.MaxTax.BakeryUsage.Coins - Tax.DefaultTax.BakeryUsage.Coins));
				World.ActiveWorld.Message("Serfs are upset by high taxes on bakery usage.");
				manor.DecreaseMood(change);
			}

			return new Bread(flour.Count);
		}

		public override int RequiredStone
		{
			get
			{
				return 40;
			}
		}
	}
}
