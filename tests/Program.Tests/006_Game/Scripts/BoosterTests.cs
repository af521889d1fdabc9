using Game.Boosters;
using Game.Inventories;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// G11: an in-level booster used on a tile spends one from the player's stock and counts the use.
	/// </summary>
	[Collection("Start")]
	public class BoosterTests
	{
		[Fact]
		public void UsingTheHammerSpendsOneFromTheStockUntilNoneIsLeft()
		{
			GameRun.InWorld(application =>
			{
				var inventory = RewardFacadeTests.AddPlayer(application).GetComponent<Inventory>();
				inventory.AddItem(InventoryConstants.HAMMER, 2);
				var hammer = new GameObject(application.World, "Hammer").AddComponent<Hammer>();

				hammer.UseOnTile();
				Assert.Equal(1, Api.Inventories.GetInventoryValue(InventoryConstants.HAMMER));
				hammer.UseOnTile();

				Assert.Equal(2, hammer.UsageCount);
				Assert.False(inventory.Items.ContainsKey(InventoryConstants.HAMMER));
			});
		}
	}
}
