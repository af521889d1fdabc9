using System.Linq;
using Game.Components;
using Game.DataTables;
using Game.Inventories;
using Game.Rewards;
using Summary = UserInterface.Screens.RewardSummaries.Data;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The avatars the player may choose from are the avatar table's rows that are enabled, in
	/// the table's order; an avatar given as a reward is the one the reward summary shows, and the
	/// player holds it again once the save is read back.
	/// </summary>
	[Collection("Start")]
	public class AvatarChoiceTests
	{
		[Fact]
		public void TheAvatarsToChooseFromAreTheTablesEnabledRows()
		{
			GameRun.InWorld(application =>
			{
				var table = DataTableTests.AddTable<AvatarDataTable>(application, @"[
					{ ""Id"": ""fox"", ""FileName"": ""fox.png"", ""Type"": 1, ""Enable"": true },
					{ ""Id"": ""owl"", ""FileName"": ""owl.png"", ""Type"": 1, ""Enable"": false },
					{ ""Id"": ""cat"", ""FileName"": ""cat.png"", ""Type"": 2, ""Enable"": true } ]");

				Assert.Equal(3, table.AvatarDatas.Count);
				Assert.Equal(new[] { "fox", "cat" }, table.EnabledAvatars.Select(avatar => avatar.Id));
			});
		}

		[Fact]
		public void AnAvatarRewardIsTheSummarysAvatarAndIsHeldAgainOnceTheSaveIsReadBack()
		{
			GameRun.InWorld(application =>
			{
				var table = DataTableTests.AddTable<AvatarDataTable>(application, @"[ { ""Id"": ""fox"", ""Enable"": true } ]");
				var player = RewardFacadeTests.AddPlayer(application);
				var facade = player.AddComponent<RewardFacade>();
				var summary = new Summary { Rewards = new[] { new QuantifiedReward(new Currency(CurrencyType.GOLD), 50), new QuantifiedReward(table.AvatarDatas[0], 1) } };
				Assert.Same(table.AvatarDatas[0], summary.AvatarItem.Reward);
				Assert.Null(summary.CharacterItem);

				facade.ProcessRewards(summary.Rewards);
				player.GetComponent<Inventory>().Destroy();
				var inventory = player.AddComponent<Inventory>();

				Assert.Equal(1, (int)inventory.Items[table.AvatarDatas[0]]);
			});
		}
	}
}
