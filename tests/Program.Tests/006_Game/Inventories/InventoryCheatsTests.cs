using Game.Boosters;
using Game.DataTables;
using Game.Inventories;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The inventory cheats give boosters to the player's inventory, remove the bombs
	/// and line bombs only, and reset the hammers to one; they give every character of the table and
	/// remove the one chosen, or all when none is.
	/// </summary>
	[Collection("Start")]
	public class InventoryCheatsTests
	{
		[Fact]
		public void CheatsGiveBoostersRemoveOnlyTheBombsAndResetTheHammersToOne()
		{
			GameRun.InWorld(application =>
			{
				var inventory = RewardFacadeTests.AddPlayer(application).GetComponent<Inventory>();

				InventoryCheats.AddBoosterBomb(3);
				InventoryCheats.AddBoosterRocket(2);
				InventoryCheats.AddBoosterHammer(5);
				Assert.Equal(3, (int)inventory.Items[new BoosterBomb()]);

				InventoryCheats.RemoveAllBoosters();
				InventoryCheats.ResetHammers();

				Assert.False(inventory.Items.TryGetValue(new BoosterBomb(), out var bombs) && bombs > 0);
				Assert.Equal(2, (int)inventory.Items[new BoosterRocket()]);
				Assert.Equal(1, (int)inventory.Items[new BoosterHammer()]);
			});
		}

		[Fact]
		public void CheatsGiveEveryCharacterAndRemoveTheOneChosenOrAllWhenNoneIs()
		{
			GameRun.InWorld(application =>
			{
				var table = DataTableTests.AddTable<CharacterDataTable>(application, @"[ { ""Id"": ""elsa"" }, { ""Id"": ""olaf"" } ]");
				var inventory = RewardFacadeTests.AddPlayer(application).GetComponent<Inventory>();
				InventoryCheats.GiveAllCharacters();

				InventoryCheats.RemoveCharacter(table["elsa"]);
				Assert.False(inventory.Items.TryGetValue(table["elsa"], out var elsas) && elsas > 0);
				Assert.Equal(1, (int)inventory.Items[table["olaf"]]);

				InventoryCheats.RemoveCharacter(null);
				Assert.False(inventory.Items.TryGetValue(table["olaf"], out var olafs) && olafs > 0);
			});
		}
	}
}
