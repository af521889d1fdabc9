/*
 * Tests the random booster giver. Without a watched video or a server, it gives nothing and leaves
 * the inventory empty. With a subclass whose use-token call answers at once, it spends the random
 * booster token from the starting inventory and adds the booster named by the config's filter.
 */
using System.Threading.Tasks;
using Game.Boosters;
using Game.Components;
using Game.DataTables;
using Game.Inventories;
using Game.Items.AdTokens;
using Game.Online;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The random booster a video pays for, bought with a random booster token through the
	/// game server.
	/// </summary>
	[Collection("Start")]
	public class RandomBoosterRewardGiverTests
	{
		/// <summary>
		/// The giver whose game server answers the use-token message.
		/// </summary>
		class AnsweredRandomBooster : RandomBoosterRewardGiver
		{
			/// <summary>
			/// Answers with an already completed task carrying a use_random_booster_token message,
			/// so reading GetProduct's Result returns without any network.
			/// </summary>
			protected override Task<NetworkMessage> SendUseTokenMessage() => Task.FromResult(new NetworkMessage("use_random_booster_token"));
		}

		[Fact]
		public void WithNoVideoWatchedAndNoServerNoBoosterIsGiven()
		{
			GameRun.InWorld(application =>
			{
				var player = RewardFacadeTests.AddPlayer(application);
				var giver = player.AddComponent<RandomBoosterRewardGiver>();

				Assert.Null(giver.GetProduct().Result);
				Assert.Empty(player.GetComponent<Inventory>().Items);
			});
		}

		[Fact]
		public void AnAnsweredTokenGivesABoosterTheConfigsFilterNames()
		{
			GameRun.InWorld(application =>
			{
				// The filter names an unknown booster before RocketHorizontal, and the test
				// expects the rocket, so the unknown entry gives nothing.
				var player = RewardFacadeTests.AddPlayer(application, @"[
					{ ""Id"": ""StartingInventory"", ""Value"": [ { ""Id"": ""random_booster_token"", ""Amount"": 1 } ] },
					{ ""Id"": ""VIDEO_REWARD_BOOSTER_FILTER"", ""Value"": ""Unknown,RocketHorizontal"" } ]");
				var inventory = player.GetComponent<Inventory>();
				var giver = player.AddComponent<AnsweredRandomBooster>();

				Assert.IsType<BoosterRocket>(giver.GetProduct().Result);
				Assert.Equal(1, (int)inventory.Items[new BoosterRocket()]);
				Assert.False(inventory.Items.ContainsKey(new RandomBoosterToken()));
			});
		}
	}
}
