/*
 * Checks the manor's economy on a fresh world from TestShell.NewWorld, calling the manor directly
 * rather than clicking through the window. It covers tax rates and their bounds, a harvest taxed
 * by the output part, equipping knights, buying and selling at the world's prices, and building
 * with its refusals. Each test sets the manor up by depositing goods, granting wealth or setting
 * private fields, then checks the results and the exception or shell messages.
 */
using System;
using Elements;
using Xunit;

namespace KingdomOfDesires.Tests
{
	/// <summary>
	/// The rules under jobs 5 to 8: tax rates, equipping knights, the market and building.
	/// </summary>
	public class EconomyTests
	{
		private static Manor Manor
		{
			// It is read on each use, since every test replaces the active world and its manor.
			get { return World.ActiveWorld.ActiveManor; }
		}

		[Fact]
		public void ATaxRateMovesBetweenItsDefaultAndMaximumAndTheHarvestIsTaxedByIt()
		{
			TestShell.NewWorld();
			Tax tax = Manor.Tax;
			// Three raises reach the maximum court charge, and three cuts bring it back to the
			// default. The same three steps take the output part to its maximum below.
			for (int i = 0; i < 3; i++)
				tax.IncreaseCourtCharge();
			Assert.Equal(Tax.MaxTax.CourtCharge.Coins, tax.CourtCharge.Coins);
			for (int i = 0; i < 3; i++)
				tax.DecreaseCourtCharge();
			Assert.Equal(Tax.DefaultTax.CourtCharge.Coins, tax.CourtCharge.Coins);

			int[] collected = new int[2];
			// Each round plants oats, makes August a spring harvest in the plan, runs the plan and
			// measures the treasury's gain. The first round is taxed at the default output part,
			// the second after three raises to the maximum.
			for (int i = 0; i < 2; i++)
			{
				Plan plan = WorldTests.PlanOf(Manor);
				Manor.Field.SpringPlant(new Oats());
				plan.Actions[(int)Month.August].Type = Activity.SpringHarvesting;
				World.ActiveWorld.Date.Month = Month.August;
				int before = Manor.Treasury.Coins;
				plan.Execute();
				collected[i] = Manor.Treasury.Coins - before;
				for (int step = 0; step < 3; step++)
					tax.IncreaseOutputPart();
			}
			Assert.Equal(Tax.MaxTax.OutputPart, tax.OutputPart);
			// At the maximum the gain is the oats price times the truncated whole of 24 per serf
			// times 0.3.
			Assert.Equal(World.ActiveWorld.Economics["Oats"].Coins * (int)(24 * Manor.SerfCount * 0.3f), collected[1]);
			Assert.True(collected[1] > 2 * collected[0]);
		}

		[Fact]
		public void EquippingKnightsTakesASwordAnArmorAndAHorseEach()
		{
			TestShell.NewWorld();
			Game.SetField(Manor, "knightCount", 3);
			Manor.Warehouse.Deposit(new Swords(2));
			Manor.Warehouse.Deposit(new Armor(2));

			// With two swords, two armor and no horses, equipping two fails for lack of equipment.
			// Asking for four fails on knights even though equipment is short too, so the knight
			// count is checked first.
			Exception refused = Assert.Throws<Exception>(() => Manor.EquipKnights(2));
			Assert.Equal("Not enough equipment.", refused.Message);
			refused = Assert.Throws<Exception>(() => Manor.EquipKnights(4));
			Assert.Equal("Not enough knights to equip.", refused.Message);

			Manor.Warehouse.Deposit(new Horses(2));
			Manor.EquipKnights(2);
			Assert.Equal(2, Manor.EquippedKnightCount);
			// Each knight equipped takes one of each item, so two knights use up all six.
			Assert.Equal(0, Manor.Warehouse.Count("Swords") + Manor.Warehouse.Count("Armor") + Manor.Warehouse.Count("Horses"));
			Assert.Throws<Exception>(() => Manor.EquipKnights(2));        // one knight is left
		}

		[Fact]
		public void BuyingTakesMoneyForGoodsAndSellingTheReverse()
		{
			TestShell shell = TestShell.NewWorld();
			Wealth swordPrice = World.ActiveWorld.Economics["Swords"];
			// A new world cannot afford even one sword.
			Exception refused = Assert.Throws<Exception>(() => Manor.Buy(new Swords(1)));
			Assert.Equal("Not enough money to buy goods.", refused.Message);

			Manor.Treasury.AddWealth(10, 0, 0);
			Manor.Buy(new Swords(2));
			// After the grant the treasury holds 2400 coins, and two swords cost twice their
			// price.
			Assert.Equal(2400 - 2 * swordPrice.Coins, Manor.Treasury.Coins);
			Assert.Equal(2, Manor.Warehouse.Count("Swords"));

			int coins = Manor.Treasury.Coins;
			Manor.Sell(new Wood(20));
			// Selling pays twenty times the wood price, leaves twenty wood in the warehouse and
			// does not change the reputation.
			Assert.Equal(coins + 20 * World.ActiveWorld.Economics["Wood"].Coins, Manor.Treasury.Coins);
			Assert.Equal(20, Manor.Warehouse.Count("Wood"));
			Assert.Equal(0, World.ActiveWorld.Player.SecularReputation);

			Manor.Sell(new Swords(2));        // fewer than ten: the nobles resent it
			// A sale of two swords costs ten secular reputation and posts the message. With no
			// swords left, a further sale throws.
			Assert.Equal(-10, World.ActiveWorld.Player.SecularReputation);
			Assert.Contains("Your retail trade caused resentment of the neighboring nobles.", shell.AllMessages);
			Assert.Throws<Exception>(() => Manor.Sell(new Swords(1)));
		}

		[Fact]
		public void BuildingTakesMoneyWoodAndStoneAndIsRefusedWhereItCannotBe()
		{
			TestShell shell = TestShell.NewWorld();
			// Each refusal throws with its own message: a sawmill lacks Woods land, a wine press
			// lacks money, and a forge lacks materials.
			Assert.Equal("Woods is required to build Sawmill", Assert.Throws<Exception>(() => Manor.Build(new Sawmill(Manor))).Message);
			Assert.Equal("You don't have enough money.", Assert.Throws<Exception>(() => Manor.Build(new WinePress(Manor))).Message);
			Assert.Equal("You don't have enough materials.", Assert.Throws<Exception>(() => Manor.Build(new Forge(Manor))).Message);

			Manor.Treasury.AddWealth(20, 0, 0);
			// After the grant the wine press is built, leaving 13 golden coins, no wood and 40
			// stone.
			Manor.Build(new WinePress(Manor));
			Assert.True(Manor.Buildings.ContainsKey("WinePress"));
			Assert.Equal(13, Manor.Treasury.GoldenCoins);
			Assert.Equal(0, Manor.Warehouse.Count("Wood"));
			Assert.Equal(40, Manor.Warehouse.Count("Stone"));
			Assert.Contains("Building has been completed.", shell.Messages);

			Manor.Warehouse.Deposit(new Wood(100));
			// Once built, a second wine press is refused even with wood in stock, and any other
			// building is refused in the same month.
			Assert.Equal("This building is already built.", Assert.Throws<Exception>(() => Manor.Build(new WinePress(Manor))).Message);
			Assert.Equal("Cannot build twice a month.", Assert.Throws<Exception>(() => Manor.Build(new HorseFarm(Manor))).Message);
			// AdvanceTime moves on a month, after which building is allowed again.
			World.ActiveWorld.AdvanceTime();
			Manor.Treasury.AddWealth(20, 0, 0);
			Manor.Build(new HorseFarm(Manor));
			Assert.True(Manor.Buildings.ContainsKey("HorseFarm"));
		}
	}
}
