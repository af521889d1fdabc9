using System.Collections.Generic;
using System.Threading.Tasks;
using Game.Components;
using Game.DataTables;
using Game.Inventories;
using Game.Items.AdTokens;
using Game.Lottery;
using Game.Online;
using Game.Rewards;
using Game;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// G19: a spin of the lottery wheel spends a token and gives the reward drawn among the wheel
	/// table's segments of the current setup; the server's refusal keeps the token.
	/// </summary>
	[Collection("Start")]
	public class LotteryRewardGiverTests
	{
		/// <summary>
		/// The lottery whose game server answers the use-token message with the answer given.
		/// </summary>
		class AnsweredLottery : LotteryRewardGiver
		{
			public NetworkMessage Answer = new NetworkMessage("use_lottery_token");

			protected override Task<NetworkMessage> SendUseTokenMessage() => Task.FromResult(Answer);
		}

		const string Rows = @"[
			{ ""Id"": ""StartingInventory"", ""Value"": [ { ""Id"": ""lottery_token"", ""Amount"": 2 } ] },
			{ ""Id"": ""LotteryWheel"", ""Value"": [
				{ ""RewardSetup"": ""LOTTERY_WHEEL_00"", ""Reward"": ""GEM"", ""RewardAmount"": 9, ""RewardChanceWeight"": 0, ""WheelSegment"": 1 },
				{ ""RewardSetup"": ""LOTTERY_WHEEL_00"", ""Reward"": ""GOLD"", ""RewardAmount"": 50, ""RewardChanceWeight"": 3, ""WheelSegment"": 2 },
				{ ""RewardSetup"": ""LOTTERY_WHEEL_ABYSS"", ""Reward"": ""GEM"", ""RewardAmount"": 7, ""RewardChanceWeight"": 1, ""WheelSegment"": 1 } ] }
		]";

		[Fact]
		public void ASpinSpendsATokenAndGivesTheSegmentDrawnFromTheWheelTable()
		{
			GameRun.InWorld(application =>
			{
				var player = RewardFacadeTests.AddPlayer(application, Rows);
				DataTableTests.AddTable<RandomRewardsDataTable>(application, Rows);
				var inventory = player.GetComponent<Inventory>();
				var economy = player.AddComponent<Economy>();
				economy.SaveData.CurrencyAmount = new Dictionary<CurrencyType, Pint>();
				player.AddComponent<RewardFacade>();
				var lottery = player.AddComponent<AnsweredLottery>();

				Assert.Equal("LOTTERY_WHEEL_00", lottery.CurrentSetup.Id.Id);
				Assert.Equal(new[] { 1, 2 }, System.Linq.Enumerable.Select(lottery.CurrentSetup.Segments, segment => segment.WheelSegment));

				var reward = lottery.GetProduct().Result;
				Assert.Equal(50, reward.Amount);
				Assert.Equal(50, economy.GetBalance(CurrencyType.GOLD));
				Assert.Equal(1, (int)inventory.Items[new LotteryToken()]);

				lottery.Answer.SetParamString("error", "no_token");
				Assert.Null(lottery.GetProduct().Result);
				Assert.Equal(1, (int)inventory.Items[new LotteryToken()]);
				Assert.Equal(50, economy.GetBalance(CurrencyType.GOLD));
			});
		}
	}
}
