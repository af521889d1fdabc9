/*
 * Claiming the migration reward must be written to the player's save, so that a player added after
 * the first is destroyed reads the reward as collected.
 */
using Game.Components;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// Migration rewards the player claimed stay collected in the player's save.
	/// </summary>
	[Collection("Start")]
	public class MigrationRewardsTests
	{
		[Fact]
		public void ClaimedMigrationRewardsAreReadBackCollectedByTheNextSave()
		{
			GameRun.InWorld(application =>
			{
				var player = RewardFacadeTests.AddPlayer(application);
				player.AddComponent<GameSettings>();
				player.AddComponent<PlayerSave>();
				player.AddComponent<MigrationRewards>().ClaimMigrationReward();
				player.Destroy();

				// The second player is a new object, so a true flag can only come from the stored
				// save.
				var next = RewardFacadeTests.AddPlayer(application);
				next.AddComponent<GameSettings>();
				Assert.True(next.AddComponent<PlayerSave>().SaveData.MigrationRewads.isMigrationRewardsCollected);
			});
		}
	}
}
