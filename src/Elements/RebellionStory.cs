/*
 * Runs the middle chapter on a manor with woods, stone fields and ore deposits. It sets a yearly
 * tax of 35 coins and a quota of swords. Each year the quota is checked and withdrawn. In year 10,
 * unless the world has ended, 400 points are added and the crusade chapter starts.
 */
using System;

namespace Elements
{
	public class RebellionStory : Story
	{
		/// <summary>
		/// Swords demanded each year; Start sets it to 5.
		/// </summary>
		private int swords;

		public override void Start(bool firstTime)
		{
			base.Start(firstTime);

			World.ActiveWorld.SetManor(new Manor("", LandType.Woods | LandType.Stonefield | LandType.OreDeposits, 100, 10));
			World.ActiveWorld.MonthChanged += new EventHandler(OnMonthChanged);
			World.ActiveWorld.YearChanged += new EventHandler(OnYearChanged);

			if (firstTime)
			{
				World.ActiveWorld.StoryMessage("Dear Sir, very unpleasing things are happening as you read this letter. Southern barons rebelled against our good King. Although current events can surely bring terrifying consecuences, we still need to use this opportunity. We offered the King our military help, but we're currently low in arms. That means, in addition to 35 golden coins, you'll need to produce 5 swords each year.For this purpose you're provided with a land that's known to have rich mineral supply.\nWe're expecting a lot from you.");
			}

			this.tax = Wealth.FromCoins(35, 0, 0);
			this.swords = 5;
		}

		protected void OnYearChanged(object sender, EventArgs args)
		{
			base.OnYearChanged(sender, args);

			// A shortfall calls Failure without withdrawing. Otherwise exactly the quota is taken,
			// so extra swords carry over.
			if (World.ActiveWorld.ActiveManor.Warehouse.Count("Swords") < swords)
			{
				this.Failure();
			}
			else
			{
				World.ActiveWorld.ActiveManor.Warehouse.Withdraw(new Swords(swords));
			}


			if (World.ActiveWorld.Date.Year == 10 && !World.ActiveWorld.Ended)
			{
				World.ActiveWorld.Player.AddScore(400);
				World.ActiveWorld.NextChapter(new CrusadeStory());
			}
		}
	}
}
