/*
 * Mill grinds grindable crops into flour of the same count and credits the mill usage tax to the
 * manor treasury. Like the bakery, it lowers serf mood when that tax is above the default.
 * WindMill and WaterMill differ only in their wood and stone costs. WaterMill also requires river
 * land.
 */
using System;

namespace Elements
{
	public abstract class Mill : Building
	{
		public Mill(Manor manor) : base(manor)
		{
		}

		public Flour Grind(Crop crop)
		{
			if(crop == null)
			{
				throw new ArgumentException("Argument cannot be null");
			}

			// Any crop that does not implement IGrindable is rejected before any tax is taken.
			if(!(crop is IGrindable))
			{
				throw new ArgumentException("Cannot grind " + crop);
			}

			Wealth tax = manor.Tax.MillUsage * crop.Count;
			manor.Treasury.AddWealth(tax);

			if(manor.Focused && tax > Wealth.Empty)
			{
				World.ActiveWorld.Message("Total tax of " + tax + " for the usage of the Mill was collected.");
			}

			if(manor.Tax.MillUsage > Tax.DefaultTax.MillUsage)
			{
				// Default tax gives no penalty and the maximum tax gives 20. For example, halfway
				// between them gives 20*0.5 = 10.
				int change = (int)(20f * (manor.Tax.MillUsage.Coins - Tax.DefaultTax.MillUsage.Coins) /
					(Tax.MaxTax.MillUsage.Coins - Tax.DefaultTax.MillUsage.Coins));
				World.ActiveWorld.Message("Serfs are upset by high taxes on mill usage.");
				manor.DecreaseMood(change);
			}

			return new Flour(crop.Count);
		}

		public override string ToString()
		{
			return "Mill";
		}

	}

	public class WindMill : Mill
	{
		public WindMill(Manor manor) : base(manor)
		{
		}

		public override int RequiredWood
		{
			get
			{
				return 10;
			}
		}

		public override int RequiredStone
		{
			get
			{
				return 50;
			}
		}
	}

	public class WaterMill : Mill
	{
		public WaterMill(Manor manor) : base(manor)
		{
		}

		public override LandType Requirement
		{
			get
			{
				return LandType.River;
			}
		}

		public override int RequiredWood
		{
			get
			{
				return 15;
			}
		}

		public override int RequiredStone
		{
			get
			{
				return 35;
			}
		}
	}
}
