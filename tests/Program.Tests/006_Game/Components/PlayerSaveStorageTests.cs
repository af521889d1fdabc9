using Game.Boosters;
using Game.Inventories;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// G42: the player's progress kept in the save storage's file and read back.
	/// </summary>
	[Collection("Start")]
	public class PlayerSaveStorageTests
	{
		[Fact]
		public void TheInventoryOfAPlayerWhoLeftIsReadBackByTheNextStorage()
		{
			GameRun.InWorld(application =>
			{
				var first = RewardFacadeTests.AddPlayer(application);
				first.GetComponent<Inventory>().AddItem(new BoosterBomb(), 3);
				first.Destroy();

				var next = RewardFacadeTests.AddPlayer(application).GetComponent<Inventory>();
				var item = Assert.Single(next.Items);
				Assert.IsType<BoosterBomb>(item.Key);
				Assert.Equal(3, (int)item.Value);
			});
		}
	}
}
