/*
 * Runs the opening chapter on a manor with woods and stone fields. It sets a yearly tax of 30
 * coins and hooks monthly and yearly handlers on the active world. A random monthly plague can
 * remove a third of the serfs. In year 10 the player gains 300 points and the story moves on to
 * the rebellion chapter.
 */
using System;

namespace Elements
{
	public class PlagueStory : Story
	{
		public override void Start(bool firstTime)
		{
			base.Start(firstTime);

			World.ActiveWorld.SetManor(new Manor("", LandType.Woods | LandType.Stonefield, 100, 5));

			World.ActiveWorld.MonthChanged += new EventHandler(OnMonthChanged);
			World.ActiveWorld.YearChanged += new EventHandler(OnYearChanged);

			if (firstTime)
			{
				World.ActiveWorld.StoryMessage("Dear sir, I'm glad to inform you that we are able to aquire another manor. Its lord is very disturbed by recent plague outbreak happened at these lands. So, we offered him to sell us his land for a price close to the price of our land. He seems to agree, so we should hurry. Starting from tomorrow, you will move there and begin managing the manor.\nBecause it's possible to mine stone there, we can easily raise our funding. Please work hard to earn at least 30 golden coins a year.");
			}

			this.tax = Wealth.FromCoins(30, 0, 0);
		}

		protected void OnMonthChanged(object sender, EventArgs args)
		{
			base.OnMonthChanged(sender, args);

			// Plague
			if (World.ActiveWorld.GenerateEvent(0.05f))
			{
				// Integer division means 5 serfs give 1 death, which is ignored because it is not
				// above 1, while 6 serfs give 2 deaths.
				int deadCount = World.ActiveWorld.ActiveManor.SerfCount / 3;
				if (deadCount > 1)
				{
					World.ActiveWorld.ForceMessage("Plague striked your manor. You have lost " + deadCount + " serfs.");
					World.ActiveWorld.ActiveManor.RemoveSerfs(deadCount);
				}
			}
		}

		protected void OnYearChanged(object sender, EventArgs args)
		{
			base.OnYearChanged(sender, args);

			if (World.ActiveWorld.Date.Year == 10)
			{
				World.ActiveWorld.Player.AddScore(300);
				World.ActiveWorld.NextChapter(new RebellionStory());
			}
		}
	}
}
