/*
 * Tests table components that load JSON rows inside a running world. AddTable puts a table on a
 * new object. ReadRows writes the rows to a temporary file, points the table at it and refreshes
 * it, so each test can feed literal JSON. The tests cover rows keyed by id or kept in file order,
 * config parsing, the economy table's extra files and the starting inventory.
 */
using System.IO;
using System.Linq;
using Game.Components;
using Game.DataTables;
using Game.Inventories;
using Game.Items.AdTokens;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The game's tables read from their files in the running world: rows gathered by id or in
	/// order, the config table's rows parsed into the config, and the starting inventory that a new
	/// player's inventory takes from it.
	/// </summary>
	[Collection("Start")]
	public class DataTableTests
	{
		/// <summary>
		/// QuestUnlockLevel appears twice (7, then 9), and the config ends with 9. The
		/// lottery_token entries (2 and 3) add up to 5 in a new inventory.
		/// </summary>
		const string Rows = @"[
			{ ""Id"": ""QuestUnlockLevel"", ""Value"": 7 },
			{ ""Id"": ""SingularEnabled"", ""Value"": ""1"" },
			{ ""Id"": ""EnableCharacterFilter"", ""Value"": ""true"" },
			{ ""Id"": ""ConnectionTimeoutInSeconds"", ""Value"": 2.5 },
			{ ""Id"": ""QuestUnlockLevel"", ""Value"": 9 },
			{ ""Id"": ""StartingInventory"", ""Value"": [
				{ ""Id"": ""lottery_token"", ""Amount"": 2 },
				{ ""Id"": ""random_booster_token"", ""Amount"": 1 },
				{ ""Id"": ""lottery_token"", ""Amount"": 3 } ] }
		]";

		internal static T AddTable<T>(GameApplication application, string rows) where T : TableComponent, new()
		{
			var tables = new GameObject(application.World, "Tables");
			application.World.Root.AddChild(tables);
			var table = tables.AddComponent<T>();
			ReadRows(table, rows);
			return table;
		}

		/// <summary>
		/// The table reads these rows from a file of their own, removed once read.
		/// </summary>
		internal static void ReadRows(TableComponent table, string rows)
		{
			// A random file name keeps separate calls from writing to the same file.
			string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".json");
			File.WriteAllText(file, rows);
			table.FileName = file;
			// The file is deleted right after the refresh, so the rows have to be read here and
			// not later.
			table.RefreshTable();
			File.Delete(file);
		}

		[Fact]
		public void RowsAreGatheredUnderTheirIdOrInTheTablesOrder()
		{
			GameRun.InWorld(application =>
			{
				var items = AddTable<ItemDataTable>(application, @"[
					{ ""Id"": ""bomb"", ""MeshTemplate"": ""Old.tx"" },
					{ ""Id"": ""rocket"", ""EnabledInSpawner"": true },
					{ ""Id"": ""bomb"", ""MeshTemplate"": ""Bomb.tx"" } ]");
				var levels = AddTable<LevelChallengeLevelDataTable>(application, @"[
					{ ""Id"": ""b"", ""VisualSoftTutorial"": ""Second"" },
					{ ""Id"": ""a"", ""VisualSoftTutorial"": ""First"" } ]");

				// There are three rows but only two items: the second bomb row replaces the first,
				// which is why MeshTemplate reads Bomb.tx.
				Assert.Equal(2, items.Items.Count);
				Assert.Equal("Bomb.tx", items.Items["bomb"].MeshTemplate);
				Assert.Equal("rocket", items.Items["rocket"].Key);
				Assert.True(items.Items["rocket"].EnabledInSpawner);
				// Level rows are not sorted by id; b stays before a, as in the file.
				Assert.Equal(new[] { "Second", "First" }, levels.Levels.Select(level => level.VisualSoftTutorial));
			});
		}

		[Fact]
		public void RowsAreParsedByKeyWithOnlyOneCountingAsTrueAndTheLastRowWinning()
		{
			GameRun.InWorld(application =>
			{
				var config = AddTable<ConfigDataTable>(application, Rows).Config;

				// Only "1" counts as true: SingularEnabled holds "1" and is true, while
				// EnableCharacterFilter holds "true" and is false.
				Assert.Equal(9, config.QuestUnlockLevel);
				Assert.True(config.IsSingularEnabled);
				Assert.False(config.EnableCharacterFilter);
				Assert.Equal(2.5f, config.ConnectionTimeoutInSeconds);
				Assert.Null(config.AvailableLevels);
			});
		}

		/// <summary>
		/// The economy table reads the price of extra moves and their cap from the one-row
		/// tables named after them, beside its currencies.
		/// </summary>
		[Fact]
		public void TheEconomyTableReadsTheExtraMovesPriceAndCap()
		{
			GameRun.InWorld(application =>
			{
				string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
				Directory.CreateDirectory(data);
				File.WriteAllText(Path.Combine(data, "ExtraMovesRewardData.json"), @"[ { ""Id"": ""ExtraMoves"", ""RewardAmount"": 900, ""Currency"": ""GOLD"" } ]");
				File.WriteAllText(Path.Combine(data, "ExtraMovesCapData.json"), @"[ { ""Id"": ""ExtraMovesCap"", ""Amount"": 3 } ]");
				// Inserting the folder at index 0 puts it first among the data paths, where the
				// economy table finds its two extra files by name.
				application.FindSystem<FileSystemManager>().DataPathInfos.Insert(0, new FileSystemManager.DataPathInfo(data, false));

				var economy = AddTable<EconomyDataTable>(application, @"[ { ""Id"": ""Life"", ""MaxLimit"": 5 } ]");
				// The folder is gone right after AddTable, so the extra files must be read during
				// that refresh.
				Directory.Delete(data, true);

				Assert.Equal((900, CurrencyType.GOLD), (economy.ExtraMovesRewardData.RewardAmount, economy.ExtraMovesRewardData.Currency));
				Assert.Equal(3, economy.ExtraMovesCapData.Amount);
				Assert.Equal(5, economy.LifeDataTable.Limit);
			});
		}

		[Fact]
		public void ANewInventoryTakesTheStartingItemsAddingUpRepeatedIds()
		{
			GameRun.InWorld(application =>
			{
				AddTable<ConfigDataTable>(application, Rows);
				var player = new GameObject(application.World, "Player");
				application.World.Root.AddChild(player);
				player.AddComponent<PlayerSaveStorage>();
				var inventory = player.AddComponent<Inventory>();

				Assert.Equal(5, (int)inventory.Items[new LotteryToken()]);
				Assert.Equal(1, (int)inventory.Items[new RandomBoosterToken()]);

				// After a removal, InitStartingInventory brings the lottery tokens back to 5.
				inventory.RemoveItem(new LotteryToken());
				inventory.InitStartingInventory();
				Assert.Equal(5, (int)inventory.Items[new LotteryToken()]);
			});
		}
	}
}
