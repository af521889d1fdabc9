using System.Collections.Generic;
using System.Threading.Tasks;
using Game.Components;
using Game.DataTables;
using Game.Inventories;
using Game.Items.AdTokens;
using Game.Lottery;
using Game.Online;
using Game.Rewards;
using Game.Scripts.Events;
using Game;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// A spin of the lottery wheel spends a token and gives the reward drawn among the wheel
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

		/// <summary>
		/// The lottery whose server lets each token be used and whose draw gives the reward set.
		/// </summary>
		class DrawnLottery : AnsweredLottery
		{
			public QuantifiedReward Drawn;

			protected override QuantifiedReward ParseReward(NetworkMessage message) => Drawn ?? base.ParseReward(message);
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
	
		/// <summary>
		/// A wheel segment that names a character gives the character (a
		/// character reward) and one that names a booster gives the booster; a drawn reward that no
		/// manager keeps gives nothing, and the spin answers none.
		/// </summary>
		[Fact]
		public void ASegmentNamingACharacterOrABoosterIsGivenAndOneNobodyKeepsAnswersNone()
		{
			GameRun.InWorld(application =>
			{
				const string rows = @"[
					{ ""Id"": ""StartingInventory"", ""Value"": [ { ""Id"": ""lottery_token"", ""Amount"": 3 } ] },
					{ ""Id"": ""LotteryWheel"", ""Value"": [
						{ ""RewardSetup"": ""LOTTERY_WHEEL_00"", ""Reward"": ""elsa"", ""RewardAmount"": 1, ""RewardChanceWeight"": 1, ""WheelSegment"": 1 } ] } ]";
				var player = RewardFacadeTests.AddPlayer(application, rows);
				DataTableTests.AddTable<RandomRewardsDataTable>(application, rows);
				var characters = DataTableTests.AddTable<CharacterDataTable>(application, @"[ { ""Id"": ""elsa"" } ]");
				var inventory = player.GetComponent<Inventory>();
				player.AddComponent<EventManager>();
				player.AddComponent<CharacterRewardManager>();
				player.AddComponent<RewardFacade>();
				var lottery = player.AddComponent<DrawnLottery>();

				Assert.IsType<CharacterReward>(lottery.GetProduct().Result.Reward);
				Assert.Equal(1, (int)inventory.Items[characters["elsa"]]);

				lottery.Drawn = new QuantifiedReward(new RewardPoolData("BombStriped", 2), 2);
				Assert.NotNull(lottery.GetProduct().Result);
				Assert.Equal(2, (int)inventory.Items[new Game.Boosters.BoosterBomb()]);

				lottery.Drawn = new QuantifiedReward(new RewardPoolData("no_such_item", 1), 1);
				Assert.Null(lottery.GetProduct().Result);
				Assert.False(inventory.Items.ContainsKey(new LotteryToken()));
			});
		}
	}
}
