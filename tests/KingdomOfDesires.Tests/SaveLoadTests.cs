/*
 * Checks that a world survives World.Save and World.Load on a TestShell. One test builds up a
 * world, writes it to a temporary file, loads it back and compares the date, treasury, goods,
 * buildings, player and a running price event. The other test writes a file that is not a save and
 * expects Load to refuse it with a single message and leave the active world in place.
 */
using System;
using System.IO;
using Elements;
using Xunit;

namespace KingdomOfDesires.Tests
{
	/// <summary>
	/// The rules under jobs 9 and 10: a saved world comes back as it was, and a file that
	/// isn't a save is refused.
	/// </summary>
	public class SaveLoadTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own random temporary
		/// path, which Dispose deletes afterwards.
		/// </summary>
		private string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

		public void Dispose()
		{
			File.Delete(file);
		}

		[Fact]
		public void ASavedWorldIsLoadedWithItsMonthTreasuryGoodsBuildingsAndPriceEvents()
		{
			TestShell.NewWorld();
			World saved = World.ActiveWorld;
			// A new world starts in January, so two turns are why the loaded month is expected to
			// be March.
			saved.AdvanceTime();
			saved.AdvanceTime();
			saved.ActiveManor.Treasury.AddWealth(12, 3, 4);
			saved.ActiveManor.Build(new WinePress(saved.ActiveManor));
			saved.ActiveManor.Warehouse.Deposit(new Swords(3));
			int wine = saved.Economics["Wine"].Coins;
			// The test expects this two-month event to lift the wine price by 48 coins, which is
			// checked after the load as wine + 48.
			saved.Economics.AddEvent(new EconomicEvent("Wine", Wealth.FromCoins(0, 4, 0), 2));
			saved.Save(file);

			TestShell shell = new TestShell();
			Assert.True(World.Load(shell, file));

			World loaded = World.ActiveWorld;
			// NotSame proves that Load built a new world and made it the active one, rather than
			// keeping the saved world.
			Assert.NotSame(saved, loaded);
			Assert.Contains("Lord, your game has been loaded successfully.", shell.Messages);
			Assert.Equal(saved.Date.Year, loaded.Date.Year);
			Assert.Equal(Month.March, loaded.Date.Month);
			Assert.Equal(saved.ActiveManor.Treasury.Coins, loaded.ActiveManor.Treasury.Coins);
			Assert.Equal(3, loaded.ActiveManor.Warehouse.Count("Swords"));
			Assert.IsType<WinePress>(loaded.ActiveManor.Buildings["WinePress"]);
			Assert.Equal(saved.Player.Name, loaded.Player.Name);
			Assert.Equal(wine + 48, loaded.Economics["Wine"].Coins);

			// Two more turns run out the event's two months, so the price must return to its value
			// before the event.
			loaded.AdvanceTime();
			loaded.AdvanceTime();        // the event ends: the price drops back
			Assert.Equal(wine, loaded.Economics["Wine"].Coins);
			Assert.Equal(0, Wealth.Empty.Coins);
		}

		[Fact]
		public void AFileThatIsNotASaveIsRefusedAndTheWorldStays()
		{
			TestShell.NewWorld();
			World world = World.ActiveWorld;
			// Three hundred plain characters, which Load must reject as corrupted.
			File.WriteAllText(file, new string('x', 300));
			TestShell shell = new TestShell();

			Assert.False(World.Load(shell, file));

			Assert.Equal(new string[] { "Lord, the file you're trying to load seems to be corrupted." }, shell.Messages.ToArray());
			// A refused load leaves World.ActiveWorld as the very same object.
			Assert.Same(world, World.ActiveWorld);
		}
	}
}
