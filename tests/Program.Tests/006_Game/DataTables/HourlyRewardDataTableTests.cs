using System.IO;
using System.Linq;
using Game.DataTables;
using Program.Tests.OnlineServices;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The hourly reward chest's tiers, read as the other tables are; once the player's save
	/// is chosen the tiers are ordered by the score they need and their reward pools gathered.
	/// </summary>
	[Collection("Start")]
	public class HourlyRewardDataTableTests
	{
		[Fact]
		public void TiersLoadAndAreOrderedByTheirScoreOnceThePlayersSaveIsChosen()
		{
			GameRun.InWorld(application =>
			{
				var table = DataTableTests.AddTable<HourlyRewardDataTable>(application, @"[
					{ ""Id"": ""gold"", ""RequiredScore"": 30, ""NotificationRewards"": ""big"" },
					{ ""Id"": ""bronze"", ""RequiredScore"": 10, ""NotificationRewards"": ""small"" } ]");
				int refreshed = 0;
				table.OnRefreshed += () => refreshed++;
				Assert.Equal(new[] { "gold", "bronze" }, table.TierDataTable.Select(tier => tier.Id));

				table.ContinueLoadData();
				application.Context.Update();

				Assert.Equal(new[] { "bronze", "gold" }, table.TierDataTable.Select(tier => tier.Id));
				Assert.NotNull(table.RewardPools);
				Assert.Equal(1, refreshed);
			});
		}

		[Fact]
		public void ATiersPoolIsTheTableNamedAfterTheTierTableAndItsRewardId()
		{
			GameRun.InWorld(application =>
			{
				string tiers = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
				File.WriteAllText(tiers + ".json", @"[ { ""Id"": ""bronze"", ""NotificationRewards"": ""small"" },
					{ ""Id"": ""gold"", ""NotificationRewards"": ""big"" } ]");
				File.WriteAllText(tiers + ".small.json", @"[ { ""Id"": ""GOLD"", ""Amount"": 20 } ]");
				var table = DataTableTests.AddTable<HourlyRewardDataTable>(application, "[]");
				table.FileName = tiers + ".json";
				table.RefreshTable();

				table.ContinueLoadData();
				application.Context.Update();
				File.Delete(tiers + ".json");
				File.Delete(tiers + ".small.json");

				var pool = Assert.Single(table.RewardPools["small"]);
				Assert.Equal(("GOLD", 20), (pool.Id, pool.Amount));
				Assert.False(table.RewardPools.ContainsKey("big"));
			});
		}

		[Fact]
		public void ATierTableThatCanNotBeReadKeepsTheTiersLoadedBefore()
		{
			GameRun.InWorld(application =>
			{
				var table = DataTableTests.AddTable<HourlyRewardDataTable>(application, @"[ { ""Id"": ""bronze"", ""RequiredScore"": 10 } ]");

				DataTableTests.ReadRows(table, @"[ { ""Id"": ""gold"", ""RequiredScore"": ""many"" } ]");

				Assert.Equal("bronze", Assert.Single(table.TierDataTable).Id);
			});
		}
	
		/// <summary>
		/// From the main menu: the level tiers are the LevelProgression table, the tier table's
		/// rows add their columns to them and the current tier is the last one its order reaches;
		/// the first hourly reward command, run once the save is chosen, loads the reward pools.
		/// </summary>
		[Fact]
		public void TheLevelTiersGiveTheCurrentTierAndTheMainMenuCommandLoadsThePools()
		{
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "LevelProgression.json"), @"[ { ""TierId"": 7, ""LevelOrder"": 5 },
				{ ""TierId"": 2, ""LevelOrder"": 0 }, { ""TierId"": 5, ""LevelOrder"": 1 } ]");
			File.WriteAllText(Path.Combine(folder, "Tiers.json"), @"[ { ""Id"": ""silver"", ""TierId"": 5, ""PostProgressPattern"": ""zigzag"", ""NotificationRewards"": ""small"" } ]");
			File.WriteAllText(Path.Combine(folder, "Tiers.small.json"), @"[ { ""Id"": ""GOLD"", ""Amount"": 20 } ]");
			try
			{
				StartedProgram.Run(folder, application =>
				{
					var tables = new Ixtarex.Engine.GameObject(application.World, "Tables");
					application.World.Root.AddChild(tables);
					var table = tables.AddComponent<HourlyRewardDataTable>();
					table.FileName = "Tiers.json";
					table.RefreshTable();
					Assert.Equal(5, table.CurrentTier);
					Assert.Equal(new[] { 0, 1, 5 }, table.LevelTierDataTable.Select(tier => tier.LevelOrder));
					Assert.Equal("zigzag", table.LevelTierDataTable[1].PostProgressPattern);
					Assert.Null(table.RewardPools);

					new global::UserInterface.MainMenuCommands.ShowHourlyRewardFirstTime().ExecuteAsync().Wait();
					application.Context.Update();

					Assert.Equal(20, Assert.Single(table.RewardPools["small"]).Amount);
				});
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}
	}
}
