/*
 * Checks the world's monthly turn, AdvanceTime, as the shell sees it. Each test starts a new world
 * on a TestShell, sets the date, treasury, goods, plan or story, and runs a turn. It then reads
 * what reached the shell: messages, questions, letters, the plan and the result. Helpers reach
 * private state through Game.Field and Game.SetField, namely the manor's plan, the world's story
 * and its random source. Answers to the month's questions come from TestShell.Replies, or
 * otherwise the last reply variant.
 */
using System;
using Elements;
using Xunit;

namespace KingdomOfDesires.Tests
{
	/// <summary>
	/// Jobs 3, 4 and 14 on the world's side, driven the way IShellThread drives it: the month's
	/// questions and the yearly plan reach the shell, the story's chapters and the game's end.
	/// </summary>
	public class WorldTests
	{
		private static Manor Manor
		{
			get { return World.ActiveWorld.ActiveManor; }
		}

		/// <summary>Makes every chance of the world come true, and every random value its least.</summary>
		internal static void Rig(World world)
		{
			// With Sample always 0, NextDouble returns 0, Next(max) returns 0 and Next(min, max)
			// returns min.
			Game.SetField(world, "random", new Rigged());
		}

		private class Rigged : Random
		{
			protected override double Sample()
			{
				return 0;
			}
		}

		internal static Plan PlanOf(Manor manor)
		{
			return Game.Field<Plan>(manor, "plan");
		}

		[Fact]
		public void EndTurnAsksTheMonthsQuestionsAndActsOnTheAnswer()
		{
			foreach (int answer in new int[] { 0, 1 })
			{
				TestShell shell = TestShell.NewWorld();
				// An empty granary makes the turn ask "Food reserves have ran low!", and Replies
				// answers it with 0 or 1 by matching that text.
				Manor.Granary.WithdrawFood(Manor.Granary.FoodCount);
				Manor.Treasury.AddWealth(1, 0, 0);
				shell.Replies["Food reserves"] = answer;

				World.ActiveWorld.AdvanceTime();

				Assert.Equal(Month.February, World.ActiveWorld.Date.Month);
				Assert.Contains(shell.Questions, q => q.StartsWith("Food reserves have ran low!"));
				if (answer == 0)
					Assert.Equal(2, World.ActiveWorld.Player.SecularReputation);
				else
					Assert.True(World.ActiveWorld.Player.SecularReputation <= -5);
			}
		}

		[Fact]
		public void TheNewYearAsksForThePlanAndThePlanHandedBackIsCarriedOut()
		{
			TestShell shell = TestShell.NewWorld();
			World.ActiveWorld.NextChapter(new HeredityStory());        // woods, for a sawmill
			Manor.Treasury.AddWealth(10, 0, 0);
			Manor.Build(new Sawmill(Manor));
			int wood = Manor.Warehouse.Count("Wood");
			// From December, the single turn enters January. The new year hands the plan to the
			// shell's AlterPlan, where the callback sets January to sawmill work before the plan
			// is carried out.
			World.ActiveWorld.Date.Month = Month.December;
			shell.AlterPlanWith = actions =>
			{
				actions[(int)Month.January].Type = Activity.Working;
				actions[(int)Month.January].Argument = "Sawmill";
			};

			World.ActiveWorld.AdvanceTime();

			Assert.NotNull(shell.Plan);
			Assert.Equal(Activity.Working, PlanOf(Manor).Actions[(int)Month.January].Type);
			Assert.True(Manor.Warehouse.Count("Wood") > wood);
			// Working in January, a winter month, brings the serfs' complaint.
			Assert.Contains("Serfs are upset with having to work at winter.", shell.AllMessages);
		}

		[Fact]
		public void AtYearTenTheNextChapterStartsWithItsLetterManorAndTheTreasury()
		{
			TestShell shell = TestShell.NewWorld();
			Lord lord = World.ActiveWorld.Player;
			Type[] chapters = { typeof(HeredityStory), typeof(PlagueStory), typeof(RebellionStory), typeof(CrusadeStory) };
			// Each pass runs year 9 December into year 1 of the next chapter. The manor's land is
			// expected to grow chapter by chapter, ending at LandType.All.
			LandType[] lands = { LandType.Woods, LandType.Woods | LandType.Stonefield, LandType.Woods | LandType.Stonefield | LandType.OreDeposits, LandType.All };
			for (int i = 0; i < chapters.Length; i++)
			{
				// Over four passes this pays in 160 gold; the chapter ends take 10, 20, 30 and 35,
				// which leaves 95 taken and 65 left, as the final check expects.
				Manor.Treasury.AddWealth(40, 0, 0);
				Manor.Warehouse.Deposit(new Swords(5));
				World.ActiveWorld.Date.Year = 9;
				World.ActiveWorld.Date.Month = Month.December;
				int letters = shell.Letters.Count;
				World.ActiveWorld.AdvanceTime();
				Assert.StartsWith("Dear ", shell.Letters[letters]);        // the chapter's own, before any of the month's
				Assert.IsType(chapters[i], Game.Field<Story>(World.ActiveWorld, "story"));
				Assert.Equal(lands[i], Manor.Land);
				Assert.Equal(1, World.ActiveWorld.Date.Year);
				Assert.Same(lord, World.ActiveWorld.Player);
			}
			Assert.Contains("Duke N, have left this world", shell.Letters[1]);
			Assert.Equal(100 + 200 + 300 + 400, lord.Score);
			Assert.Equal(40 * 4 - 10 - 20 - 30 - 35, Manor.Treasury.GoldenCoins);
			Assert.Null(shell.Result);
		}

		[Fact]
		public void TheCrusadesLastYearWinsTheGame()
		{
			TestShell shell = TestShell.NewWorld();
			World.ActiveWorld.NextChapter(new CrusadeStory());
			Manor.Treasury.AddWealth(40, 0, 0);
			// Forty gold and ten horses meet the crusade's last year, and the check expects every
			// horse to be taken.
			Manor.Warehouse.Deposit(new Horses(10));
			World.ActiveWorld.Date.Year = 9;
			World.ActiveWorld.Date.Month = Month.December;

			World.ActiveWorld.AdvanceTime();

			Assert.Equal(true, shell.Result);
			Assert.Contains(shell.Messages, m => m.StartsWith("Congratulations! You have won the game"));
			Assert.Equal(0, Manor.Warehouse.Count("Horses"));
		}

		[Fact]
		public void AGameLostInAChaptersLastYearIsNeitherWonNorGoneOnWith()
		{
			foreach (Story chapter in new Story[] { new RebellionStory(), new CrusadeStory() })
			{
				TestShell shell = TestShell.NewWorld();
				World.ActiveWorld.NextChapter(chapter);
				World.ActiveWorld.Player.OrdersWrath();
				World.ActiveWorld.Player.OrdersWrath();        // under suspicion
				Manor.Treasury.AddWealth(40, 0, 0);        // the tax is there, the swords or horses are not
				World.ActiveWorld.Date.Year = 9;
				World.ActiveWorld.Date.Month = Month.December;

				World.ActiveWorld.AdvanceTime();

				Assert.Equal(false, shell.Result);
				Assert.Contains(shell.Letters, letter => letter.Contains("dealt with strictly"));
				// A lost game keeps the same chapter object and adds nothing to the score.
				Assert.Same(chapter, Game.Field<Story>(World.ActiveWorld, "story"));
				Assert.Equal(0, World.ActiveWorld.Player.Score);
			}
		}

		[Fact]
		public void AReputationOfMinusHundredEndsTheGame()
		{
			TestShell shell = TestShell.NewWorld();
			// Taking 100 from a new lord's reputation is expected to end the game at the next turn
			// with a false result.
			World.ActiveWorld.Player.DecreaseSecularReputation(100);

			World.ActiveWorld.AdvanceTime();

			Assert.Equal(false, shell.Result);
			Assert.Contains("Due to your extensive disrespect for secular society, your were deprived of your noble rights.", shell.Messages);
		}

		[Fact]
		public void AnUnpaidTaxRaisesTheOrdersSuspicionAndThenEndsTheGame()
		{
			TestShell shell = TestShell.NewWorld();
			Lord lord = World.ActiveWorld.Player;
			for (int year = 1; year <= 3; year++)
			{
				World.ActiveWorld.Date.Month = Month.December;
				// Subtracting the treasury from itself empties it, so every December's tax goes
				// unpaid. The first two years give no result, and the third ends the game with
				// false while the order's suspicion remains.
				Manor.Treasury.SubstractWealth(Manor.Treasury);
				World.ActiveWorld.AdvanceTime();
				Assert.Equal(year == 3 ? (bool?)false : null, shell.Result);
			}
			Assert.Equal(OrderRelation.Suspicion, lord.OrderRelation);
			Assert.Contains(shell.Letters, letter => letter.Contains("dealt with strictly"));        // a random letter may follow it
		}

		[Fact]
		public void AHarvestFillsTheGranaryOnlyUpToWhatTheSerfsNeedAndNeverEmptiesIt()
		{
			TestShell.NewWorld();
			Plan plan = PlanOf(Manor);
			Manor.Field.SpringPlant(new Oats());
			// The harvest action is set for August, so Execute harvests the oats planted just
			// before it.
			plan.Actions[(int)Month.August].Type = Activity.SpringHarvesting;
			World.ActiveWorld.Date.Month = Month.August;
			int food = Manor.Granary.FoodCount;

			plan.Execute();
			Assert.Equal(food, Manor.Granary.FoodCount);        // a well filled granary keeps its food

			Manor.Granary.WithdrawFood(food);
			Manor.Field.SpringPlant(new Oats());
			plan.Execute();
			Assert.True(Manor.Granary.FoodCount > 0);
			// The harvest is held to 24 food per serf; for example, 10 serfs cap the granary at
			// 240.
			Assert.True(Manor.Granary.FoodCount <= 24 * Manor.SerfCount);
		}

		[Fact]
		public void StarvedSerfsAreGoneFromTheManorAndItsField()
		{
			TestShell shell = TestShell.NewWorld();
			Manor.Granary.WithdrawFood(Manor.Granary.FoodCount);
			// Rigging makes every chance come true, so the starvation the test reads is certain.
			Rig(World.ActiveWorld);
			int serfs = Manor.SerfCount;

			Manor.FeedSerfs();        // the shell answers no: the serfs starve

			string starved = shell.Messages.Find(m => m.Contains("starved to death"));
			// The message begins with the number of dead. The manor's serf count and the field's
			// occupied lands must both drop by that number.
			int dead = int.Parse(starved.Split(' ')[0]);
			Assert.True(dead > 0);
			Assert.Equal(serfs - dead, Manor.SerfCount);
			Assert.Equal(serfs - dead, Manor.Field.OccupiedLands);
		}
	}
}
