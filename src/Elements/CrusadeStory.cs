/*
 * Runs the final chapter. It installs a manor, hooks monthly and yearly handlers on the active
 * world, and sets a yearly tax of 35 coins plus a quota of horses. Each year the horse quota is
 * checked against the warehouse and withdrawn. In year 10, unless the world has ended, the score
 * is totalled and the game ends as a win. Each month a night ride may steal half the stored
 * horses, which makes the next quota harder to meet.
 */
using System;

namespace Elements
{
	public class CrusadeStory : Story
	{
		/// <summary>
		/// Horses demanded each year. Start sets it to 10, and OnYearChanged compares it with the
		/// warehouse count.
		/// </summary>
		public int horses;

		public override void Start(bool firstTime)
		{
			base.Start(firstTime);

			World.ActiveWorld.SetManor(new Manor("Muhaha", LandType.All, 100, 10));
			World.ActiveWorld.MonthChanged += new EventHandler(OnMonthChanged);
			World.ActiveWorld.YearChanged += new EventHandler(OnYearChanged);

			if (firstTime)
			{
				World.ActiveWorld.StoryMessage("Dear Sir, your long and faithful service wasn't in vain. Our good King is getting ready for the new Crusade. This may be the greatest chance for us to recover King's favour.\nAlthough the Crusaders have enough supply of arms, the plagues of recent years have cut short the supply of horses. If you'll be able to raise 10 horses a year with addition of 35 golden coins, we'll surely benefit.\nThe fate of our Order is now in your hands, more than ever.");
			}

			this.tax = Wealth.FromCoins(35, 0, 0);
			this.horses = 10;
		}

		protected void OnYearChanged(object sender, EventArgs args)
		{
			base.OnYearChanged(sender, args);

			// A shortfall calls Failure and withdraws nothing. Otherwise exactly the quota is
			// removed, so surplus horses carry over to the next year.
			if (World.ActiveWorld.ActiveManor.Warehouse.Count("Horses") < horses)
			{
				this.Failure();
			}
			else
			{
				World.ActiveWorld.ActiveManor.Warehouse.Withdraw(new Horses(horses));
			}

			// The Ended check keeps the victory from running once the world has already ended.
			if (World.ActiveWorld.Date.Year == 10 && !World.ActiveWorld.Ended)
			{
				World.ActiveWorld.StoryMessage("With our help, the King gathered a great army. This Crusade will definitely be a success. Your service will not be forgotten.");
				// The final score adds 500 to both reputations, the treasury's coin count and the
				// serfs' mood.
				World.ActiveWorld.Player.AddScore(500);
				World.ActiveWorld.Player.AddScore(World.ActiveWorld.Player.SecularReputation);
				World.ActiveWorld.Player.AddScore(World.ActiveWorld.Player.ClericalReputation);
				World.ActiveWorld.Player.AddScore(World.ActiveWorld.ActiveManor.Treasury.Coins);
				World.ActiveWorld.Player.AddScore(World.ActiveWorld.ActiveManor.SerfMood);

				World.ActiveWorld.ForceMessage("Congratulations! You have won the game and scored " + World.ActiveWorld.Player.Score + ".");
				World.ActiveWorld.EndGame(true);
			}
		}

		protected void OnMonthChanged(object sender, EventArgs args)
		{
			base.OnMonthChanged(sender, args);

			// Night ride
			if (World.ActiveWorld.GenerateEvent(0.05f))
			{
				// This local count shadows the quota field. With integer halving, 3 horses give 1,
				// which is not above 1, so nothing is stolen; 4 horses give 2 stolen.
				int horses = World.ActiveWorld.ActiveManor.Warehouse.Count("Horses") / 2;
				if (horses > 1)
				{
					World.ActiveWorld.ForceMessage("There was a night ride on your manor. " + horses + " Horses have been stolen.");
					World.ActiveWorld.ActiveManor.Warehouse.Withdraw(new Horses(horses));
				}
			}
		}
	}
}
