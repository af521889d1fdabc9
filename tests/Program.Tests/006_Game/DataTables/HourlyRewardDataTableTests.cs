using System.IO;
using System.Linq;
using Game.DataTables;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// G21: the hourly reward chest's tiers, read as the other tables are; once the player's save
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
	}
}
