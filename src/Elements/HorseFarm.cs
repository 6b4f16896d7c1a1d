using System;

namespace Elements
{
	//HorseFarm class for training horses
	//Extends Building
	public class HorseFarm : Building
	{
		//Constructor, takes a Manor as a parameter. Adds the OnMonthChanged Method to the
		//MonthChanged eventhandler
		public HorseFarm(Manor manor) : base(manor)
		{
			// The monthly reset is added to Building's yearly one, so horses can be trained once
			// per month.
			World.ActiveWorld.MonthChanged +=new EventHandler(OnMonthChanged);
		}

		private void OnMonthChanged( object sender, EventArgs args)
		{
			//horses can be trained again in the new month
			this.workedAt = false;
		}

		// Horses are trained at a fixed price of 2 ducats per horse.
		// This function checks if horses were already trained this month
		// and if the treasury holds enough gold for the amount of horses.
		public void TrainHorses(int count)
		{
			if(count < 1)
			{
				return;
			}
			// check workedAt for this month and throw exception if true.

			if(workedAt == true )
			{
				// The monthly limit is checked before money, so a repeat attempt fails even when
				// the treasury could pay.
				throw new Exception("Horses have been already trained this month."); 
			}

			// Check the treasury to see if the player has enough money to train the horses.
			// Cost is set at 2 ducats a horse.
			
			if(this.manor.Treasury.GoldenCoins < (count*2))
			{
				throw new Exception("Not enough money to train the horses.");
			}

			// Subtract count*2 from manor.Treasury.GoldenCoins. 
			this.manor.Treasury.SubstractWealth(count*2, 0, 0);

			//Add the trained horses to the warehouse
			this.manor.Warehouse.Deposit(new Horses(count));

			// This is set only after payment and deposit. Failed or zero-count calls leave the
			// month available. For example, 5 horses cost 10 golden coins.
			this.workedAt = true;
		}

		public override int RequiredWood
		{
			get
			{
				return 65;
			}
		}

	}
}
