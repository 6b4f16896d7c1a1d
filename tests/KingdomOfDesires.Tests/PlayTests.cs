/*
 * Plays the program through its own window with Game's helpers, which press keys, click areas kept
 * in window fields and close messages. It checks both the world's state and which window sits in
 * each slot of the gui store. The taxes, warehouse, build and menu windows open in slot 1; the
 * name, market, save and load windows in slot 2; and the amount and buy-sell dialogs in slot 3.
 * Dispose returns to the main menu after each test, so each new game starts from the same screen.
 * The save tests write under save/ and delete their files in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ELBEFEN;
using Elements;
using Xunit;

namespace KingdomOfDesires.Tests
{
	/// <summary>
	/// Jobs 2 to 10 played in the program's window: a new game, the turns and their messages,
	/// the yearly plan, taxes, warehouse, market, building, and saving and loading.
	/// </summary>
	public class PlayTests : IDisposable
	{
		public void Dispose()
		{
			// This runs after every test, even a failed one, closing messages and leaving the game
			// so the next test starts at the main menu.
			Game.ToMainMenu();
		}

		private static Manor Manor
		{
			// It is read on each use, because a new game or a load replaces World.ActiveWorld.
			get { return World.ActiveWorld.ActiveManor; }
		}

		[Fact]
		public void ANewGameAsksTheLordsNameAndStartsWithTheLetterAndTheHud()
		{
			Game.ToMainMenu();
			Game.Click(Game.Slot(2), "destGame");
			// The new-game button replaces slot 2 with the name dialog.
			NameDialog dialog = Assert.IsType<NameDialog>(Game.Slot(2));
			Game.Click(dialog, "destAccept");
			// Accepting with no name typed is refused with a message, and the dialog stays open
			// for the name typed next.
			Assert.Equal("Invalid name", Game.CloseMessage());

			Game.Type("Arthur");
			Game.Click(dialog, "destAccept");
			Game.Until(() => GUI.Current.Message != null);
			Assert.StartsWith("Sir Knight, as you may already know", Game.CloseMessage());

			// The HUD appears once the letter is closed, in year 1, January.
			Game.Until(() => GUI.Current.Hud != null);
			Assert.Equal("Arthur", World.ActiveWorld.Player.Name);
			Assert.Same(World.ActiveWorld.Player, Manor.Owner);
			Assert.True(World.ActiveWorld.Date.Is(1, Month.January));
		}

		[Fact]
		public void EndTurnAdvancesTheMonthAndItsMessagesCloseWithEnterOrTheirReply()
		{
			Game.NewGame("Arthur");
			Game.Key('e');
			Game.Until(() => IShellThread.IsEndTurn);
			while (IShellThread.IsEndTurn)
			{
				MessageW message = GUI.Current.Message;
				if (message != null)
				{
					Game.WaitForTheWorld();
					// Enter closes a plain message and key '2' answers a question. WaitForTheWorld
					// first lets the world's thread stop for the message.
					Game.Key(message.DestReply == null ? '\r' : '2');
					Game.Until(() => GUI.Current.Message != message);
				}
				System.Threading.Thread.Sleep(20);
			}
			Assert.Equal(Month.February, World.ActiveWorld.Date.Month);

			// The second turn is ended with the HUD's button instead of the key.
			Game.Click(GUI.Current.Hud.EndTurn.DestEndTurn);
			Game.Until(() => IShellThread.IsEndTurn);
			Game.FinishTurn();
			Assert.Equal(Month.March, World.ActiveWorld.Date.Month);
		}

		[Fact]
		public void TheNewYearShowsThePlanWhoseMonthsTakeTheWorkTheManorAllows()
		{
			Game.NewGame("Arthur");
			// Setting December makes the next turn roll into a new year, which opens the yearly
			// plan.
			World.ActiveWorld.Date.Month = Month.December;
			Game.EndTurn();
			Assert.NotNull(GUI.Current.Alterplan);
			Assert.Equal(Activity.None, GUI.Current.Alterplan.Actions[0].Type);
			Game.Click(GUI.Current.Alterplan.DestIcons[0]);        // no building to work in
			// Choosing work with no building closes the plan and shows the reason.
			Assert.Null(GUI.Current.Alterplan);
			Assert.StartsWith("You do not have buildings where peasants can work", Game.CloseMessage());
			Game.FinishTurn();
			Assert.Equal(2, World.ActiveWorld.Date.Year);

			// The grant pays for a wine press, and its completion message is closed before the
			// next turn.
			Manor.Treasury.AddWealth(10, 0, 0);
			Manor.Build(new WinePress(Manor));
			Game.CloseMessage();
			World.ActiveWorld.Date.Month = Month.December;
			Game.EndTurn();
			AlterplanW plan = GUI.Current.Alterplan;
			Game.Click(plan.DestIcons[0]);
			Assert.Equal(2, plan.Popup.DestBuildings.Length);        // none, or the wine press
			Game.Click(plan.Popup.DestBuildings[1]);
			Assert.Null(plan.Popup);
			// Picking the wine press makes January a working month.
			Assert.Equal(Activity.Working, plan.Actions[0].Type);
			Game.Click(plan.DestClose);
			List<string> messages = Game.FinishTurn();
			// Closing the plan lets the turn run on, and working the press in winter brings the
			// message about wine months.
			Assert.Contains("Wine can only be produced at September through October.", messages);
			Assert.Equal(3, World.ActiveWorld.Date.Year);
		}

		[Fact]
		public void ALostGameReturnsToTheMainMenu()
		{
			Game.NewGame("Arthur");
			// Losing 100 secular reputation posts a message, which is closed here, and the next
			// turn loses the game.
			World.ActiveWorld.Player.DecreaseSecularReputation(100);
			Game.CloseMessage();

			List<string> messages = Game.EndTurn();

			Assert.Contains(messages, m => m.StartsWith("Due to your extensive disrespect for secular society"));
			// The lost game goes back to the main menu in slot 0, with no HUD and the new-game
			// window in slot 2.
			Game.Until(() => Game.Slot(0) is ELBEFEN.MainMenu);
			Assert.Null(GUI.Current.Hud);
			Assert.IsType<NewGameW>(Game.Slot(2));
		}

		[Fact]
		public void TheTaxesWindowRaisesAndLowersARateBetweenItsDefaultAndMaximum()
		{
			Game.NewGame("Arthur");
			Game.Key('t');
			TaxesW taxes = Assert.IsType<TaxesW>(Game.Slot(1));
			for (int i = 0; i < 3; i++)
				Game.Click(taxes, "destIncreaseCourtCharge");
			// Three raises reach the maximum court charge, and one cut lands strictly between the
			// default and the maximum.
			Assert.Equal(Tax.MaxTax.CourtCharge.Coins, Manor.Tax.CourtCharge.Coins);
			Game.Click(taxes, "destDecreaseCourtCharge");
			Assert.True(Manor.Tax.CourtCharge > Tax.DefaultTax.CourtCharge && Manor.Tax.CourtCharge < Tax.MaxTax.CourtCharge);
			Game.Click(taxes.DestClose);
			Assert.Null(Game.Slot(1));
		}

		[Fact]
		public void TheWarehouseEquipsKnightsForgesOnlyWithAForgeAndHoldsAFeast()
		{
			Game.NewGame("Arthur");
			Game.Key('w');
			WarehouseW warehouse = Assert.IsType<WarehouseW>(Game.Slot(1));

			Game.Click(warehouse, "destEquipKnights");
			// The equip button opens an amount dialog in slot 3.
			AmountW amount = Assert.IsType<AmountW>(Game.Slot(3));
			Game.Type("1");
			Game.Click(amount.DestAcceptButton);
			// A new game has no knights to equip.
			Assert.Equal("Not enough knights to equip.", Game.CloseMessage());

			// One knight with one sword, one armor and one horse is enough to equip one.
			Game.SetField(Manor, "knightCount", 1);
			foreach (Goods goods in new Goods[] { new Swords(1), new Armor(1), new Horses(1) })
				Manor.Warehouse.Deposit(goods);
			Game.Click(warehouse, "destEquipKnights");
			Game.Type("1");
			Game.Click(((AmountW)Game.Slot(3)).DestAcceptButton);
			// A successful equip closes the amount dialog and uses the sword.
			Assert.Null(Game.Slot(3));
			Assert.Equal(1, Manor.EquippedKnightCount);
			Assert.Equal(0, Manor.Warehouse.Count("Swords"));

			Game.Click(warehouse, "destForgeSwords");
			// With no forge, forging swords is refused with a message.
			Assert.Equal("You should construct the forge to make swords ", Game.CloseMessage());

			// Wine equal to the serf count pays for a feast: mood rises by 10 to 60 and all the
			// wine is used.
			Manor.Warehouse.Deposit(new Wine(Manor.SerfCount));
			Game.Click(warehouse, "destFeast");
			Assert.Equal("Serfs' mood increases by 10", Game.CloseMessage());
			Assert.Equal(60, Manor.SerfMood);
			Assert.Equal(0, Manor.Warehouse.Count("Wine"));
		}

		[Fact]
		public void TheMarketBuysAndSellsForTheAmountTypedAtItsPrice()
		{
			Game.NewGame("Arthur");
			Game.Key('w');
			// The market opens in slot 2 while the warehouse stays in slot 1.
			Game.Click(Game.Slot(1), "destMarket");
			TTW market = Assert.IsType<TTW>(Game.Slot(2));

			Game.Click(market.DestBuySell[4, 0]);        // buy swords
			BuySellW buy = Assert.IsType<BuySellW>(Game.Slot(3));
			// The backspace removes the 2, so "12\b3" leaves an amount of 13, priced at 13 times
			// the sword price.
			Game.Type("12\b3");
			Assert.Equal(13, Game.Field<int>(buy, "amountValue"));
			Assert.Equal(13 * World.ActiveWorld.Economics["Swords"].Coins, Game.Field<Wealth>(buy, "priceValue").Coins);
			Game.Click(buy.DestReset);
			Assert.Equal(0, Game.Field<int>(buy, "amountValue"));
			Game.Type("2");
			// A new game cannot pay for two swords. The amount stays in the dialog, so after the
			// grant the same button buys them.
			Game.Click(buy.DestButton);
			Assert.Equal("Not enough money to buy goods.", Game.CloseMessage());

			Manor.Treasury.AddWealth(10, 0, 0);
			Game.Click(buy.DestButton);
			Assert.Null(Game.Slot(3));
			Assert.Equal(2, Manor.Warehouse.Count("Swords"));
			Assert.Equal(2400 - 2 * World.ActiveWorld.Economics["Swords"].Coins, Manor.Treasury.Coins);

			Game.Click(market.DestBuySell[1, 1]);        // sell wood
			Game.Type("20");
			Game.Click(((BuySellW)Game.Slot(3)).DestButton);
			// Twenty wood are left after selling twenty.
			Assert.Equal(20, Manor.Warehouse.Count("Wood"));
		}

		[Fact]
		public void BuildListsWhatTheLandAllowsAndTheBuildingAppearsOnTheManorPlan()
		{
			Game.NewGame("Arthur");
			Manor.Treasury.AddWealth(30, 0, 0);
			Game.Key('b');
			BuildW build = Assert.IsType<BuildW>(Game.Slot(1));
			Assert.Equal(new int[] { 0, 1, 5, 6, 7 }, Game.Field<int[]>(build, "buildings"));        // no sawmill, mine or quarry here

			Game.Click(build.DestBuildButton[2]);        // the wine press
			Assert.Equal("Building has been completed.", Game.CloseMessage());
			Assert.True(Manor.Buildings.ContainsKey("WinePress"));
			Color color = Color.Empty;
			// The manor plan is drawn on the window's thread into a 1280 by 1024 bitmap. Its pixel
			// at (50, 616) must match pixel (50, 50) of the wine press image.
			Game.On(() =>
			{
				using (Bitmap plan = new Bitmap(1280, 1024))
				using (Graphics g = Graphics.FromImage(plan))
				{
					new Background().Draw(g);
					color = plan.GetPixel(50, 616);
				}
			});
			Assert.Equal(((Bitmap)GUI.Current.backgroundWinePress).GetPixel(50, 50), color);

			Game.Key('b');
			build = (BuildW)Game.Slot(1);
			// The built wine press, building 5, drops out of the list, so button 3 is now building
			// 7.
			Assert.Equal(new int[] { 0, 1, 6, 7 }, Game.Field<int[]>(build, "buildings"));
			Manor.Warehouse.Deposit(new Wood(100));
			Game.Click(build.DestBuildButton[3]);        // the horse farm, in the same month
			Assert.Equal("Cannot build twice a month.", Game.CloseMessage());
		}

		[Fact]
		public void TheMenuSavesAndLoadsTheGameAndQuitsToTheMainMenu()
		{
			// The path is relative to the folder Game.Home made current, the one holding data/.
			string save = Path.Combine("save", "playtest.sav");
			try
			{
				Game.NewGame("Arthur");
				// EndTurn(1) answers each question with the reply at index 1, and the turn ends in
				// February.
				Game.EndTurn(1);
				Manor.Treasury.AddWealth(7, 0, 0);
				// The coins are read after the grant, so the save must hold them.
				int coins = Manor.Treasury.Coins;

				Game.Click(GUI.Current.Hud.EndTurn.DestMenu);
				Menu menu = Assert.IsType<Menu>(Game.Slot(1));
				// Menu button 1 opens the save window in slot 2, and the typed name becomes
				// playtest.sav.
				Game.Click(menu.DestButton[1]);
				Game.Type("playtest");
				Game.Click(((SaveW)Game.Slot(2)).DestButton);
				Assert.Equal("Lord, your game has been saved successfuly.", Game.CloseMessage());
				Assert.True(File.Exists(save));

				// Loading must undo this grant made after saving.
				Manor.Treasury.AddWealth(5, 0, 0);
				World played = World.ActiveWorld;
				Game.Click(menu.DestButton[2]);
				LoadW load = Assert.IsType<LoadW>(Game.Slot(2));
				// The list item is found by the file's name, since the folder may hold other
				// saves.
				int item = Array.IndexOf(Game.Field<string[]>(load, "fileList"), "playtest.sav");
				Game.Click(load.DestList[item]);
				Game.Click(load.DestButton);
				Assert.Equal("Lord, your game has been loaded successfully.", Game.CloseMessage());
				// Loading builds a new World, restores the saved coins and month, and closes the
				// menu.
				Assert.NotSame(played, World.ActiveWorld);
				Assert.Equal(coins, Manor.Treasury.Coins);
				Assert.Equal(Month.February, World.ActiveWorld.Date.Month);
				Assert.Null(Game.Slot(1));

				Game.Click(GUI.Current.Hud.EndTurn.DestMenu);
				Game.Click(((Menu)Game.Slot(1)).DestButton[0]);        // resume
				Assert.Null(Game.Slot(1));
				Assert.NotNull(GUI.Current.Hud);

				Game.Click(GUI.Current.Hud.EndTurn.DestMenu);
				Game.Click(((Menu)Game.Slot(1)).DestButton[3]);        // quit
				// Quitting from the menu leads straight to the main menu.
				Assert.IsType<ELBEFEN.MainMenu>(Game.Slot(0));
				Assert.IsType<NewGameW>(Game.Slot(2));
			}
			finally
			{
				// The save is removed even when an assertion fails.
				File.Delete(save);
			}
		}

		[Fact]
		public void TheMainMenuLoadsASavedGameAndRefusesAFileThatIsNotOne()
		{
			string save = Path.Combine("save", "playtest.sav"), bad = Path.Combine("save", "notasave.sav");
			try
			{
				// World.Save writes straight into the folder, which may not exist yet.
				Directory.CreateDirectory("save");
				TestShell.NewWorld();
				World.ActiveWorld.AdvanceTime();
				Manor.Treasury.AddWealth(3, 2, 1);
				// The world is saved in February with the grant, bypassing the window, and loading
				// must bring back the coins read just after.
				World.ActiveWorld.Save(save);
				int coins = Manor.Treasury.Coins;
				// Three hundred 'x' characters make a file in the folder that is not a save.
				File.WriteAllText(bad, new string('x', 300));

				Game.ToMainMenu();
				Game.Click(Game.Slot(2), "destLoad");
				Game.Click(Game.Slot(2), "destButton");        // load, with no file chosen
				Assert.Equal("Invalid file name", Game.CloseMessage());
				LoadMainW load = (LoadMainW)Game.Slot(2);
				// The item is found by the file's name in the window's list.
				Game.Click(load.DestList[Array.IndexOf(Game.Field<string[]>(load, "fileList"), "playtest.sav")]);
				Game.Click(load.DestButton);
				Assert.Equal("Lord, your game has been loaded successfully.", Game.CloseMessage());
				Game.Until(() => GUI.Current.Hud != null);
				Assert.Equal(coins, Manor.Treasury.Coins);
				Assert.Equal(Month.February, World.ActiveWorld.Date.Month);

				Game.ToMainMenu();
				Game.Click(Game.Slot(2), "destLoad");
				load = (LoadMainW)Game.Slot(2);
				Game.Click(load.DestList[Array.IndexOf(Game.Field<string[]>(load, "fileList"), "notasave.sav")]);
				Game.Click(load.DestButton);
				// The refused file gets the corrupted-file message. The program then returns to
				// the new-game window with no world thread running.
				Assert.Equal("Lord, the file you're trying to load seems to be corrupted.", Game.CloseMessage());
				Game.Until(() => Game.Slot(2) is NewGameW && IShellThread.CurrentThread == null);

				Game.NewGame("Arthur");        // a new world, not the refused file again
				Assert.Equal("Arthur", World.ActiveWorld.Player.Name);
				Assert.True(World.ActiveWorld.Date.Is(1, Month.January));
			}
			finally
			{
				// Both files are removed even when an assertion fails.
				File.Delete(save);
				File.Delete(bad);
			}
		}
	}
}
