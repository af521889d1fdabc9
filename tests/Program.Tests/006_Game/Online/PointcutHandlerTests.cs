using System.Collections.Generic;
using Game.Components;
using Game.DataTables;
using Game.Inventories;
using Game.Online;
using Game.Rewards;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// A pointcut's gift is claimed: its rewards reach the player through the reward facade.
	/// </summary>
	[Collection("Start")]
	public class PointcutHandlerTests
	{
		[Fact]
		public void AClaimedPointcutGiftGivesItsRewards()
		{
			GameRun.InWorld(application =>
			{
				var player = RewardFacadeTests.AddPlayer(application);
				player.AddComponent<RewardFacade>();

				player.AddComponent<PointcutHandler>().TrackAndClaimGift(new List<QuantifiedReward> { new QuantifiedReward(new CharacterData { Id = "hero" }, 1) }, "hero", 1);

				Assert.Equal(1, (int)player.GetComponent<Inventory>().Items[new CharacterData { Id = "hero" }]);
			});
		}
	}
}
