using System;

namespace Elements
{
	#region Forge

	public class Forge : Building
	{
		public Forge(Manor manor) : base(manor)
		{
			// On top of the yearly reset from Building, the Forge also resets monthly, so it can
			// forge once each month.
			World.ActiveWorld.MonthChanged += new EventHandler(OnMonthChanged);
		}

		private void OnMonthChanged(object sender, EventArgs args)
		{
			this.workedAt = false;
		}

		public void ForgeSwords(int count)
		{
			// A count of zero or less returns silently and leaves the monthly turn unused.
			if(count < 1)
			{
				return;
			}

			// Swords and armor share one workedAt flag, so forging either one blocks the other
			// until the next month.
			if(this.workedAt)
			{
				throw new Exception("You have already forged this month.");
			}
			
			//Check if the manor has enough ore to forge the swords<BR>
			// one sword requires one gold, and two ore;
			if(this.manor.Warehouse.Count("Ore") < (count*2))
			{
				throw new Exception("Not enough ore to forge the swords.");
			}

			//Check if there is enough money in the treasury<BR>
			if(this.manor.Treasury.GoldenCoins < (count*1))
			{
				throw new Exception("Not enough money to forge the swords.");
			}

			//Subtract gold from the treasury
			this.manor.Treasury.SubstractWealth(count*1, 0, 0);

			//Withdraw ore from the warehouse
			this.manor.Warehouse.Withdraw(new Ore(count*2));

			//Store the swords in the warehouse
			this.manor.Warehouse.Deposit(new Swords(count));

			// This is set only after every check has passed, so a thrown shortage does not use up
			// the month. For example, 3 swords take 6 ore and 3 golden coins.
			workedAt = true;
		}

		public void ForgeArmor(int count)
		{
			if(count < 1)
			{
				return;
			}

			if(this.workedAt)
			{
				throw new Exception("You have already forged this month.");
			}

			//check if the manor have enough ore to farge the armor<BR>
			//one armor requires 2 gold and 5 ore<BR>
			if(this.manor.Warehouse.Count("Ore") < (count*5))
			{
				throw new Exception("Not enough ore to forge the armor.");
			}

			//check if there is enough money in the treasury
			if(this.manor.Treasury.GoldenCoins < (count*2))
			{
				throw new Exception("Not enough money to forge the armor");
			}

			//Subtract gold from the treasury
			this.manor.Treasury.SubstractWealth(count*2, 0, 0);

			//withdraw ore from the warehouse
			this.manor.Warehouse.Withdraw(new Ore(count*5));

			//store the armor in the warehouse
			this.manor.Warehouse.Deposit(new Armor(count));

			// For example, 2 armor take 10 ore and 4 golden coins.
			this.workedAt = true;
		}

		public override int RequiredStone
		{
			get
			{
				return 50;
			}
		}
	}
	#endregion
}
