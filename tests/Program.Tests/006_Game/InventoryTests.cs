/*
 * Works on the inventory save data directly through SetItem offsets and set values, == against a
 * fresh save and a JSON round trip, then checks inside a running world how the economy's lives
 * reach the life manager.
 */
using Game.Boosters;
using Game.Components;
using Game.DataTables;
using Game.Items.AdTokens;
using Game.SaveData;
using Newtonsoft.Json;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The amounts the player's inventory holds (the arithmetic Inventory.AddItem, RemoveItem,
	/// RemoveAllItem and InitStartingInventory run on).
	/// </summary>
	[Collection("Start")]
	public class InventoryTests
	{
		[Fact]
		public void AmountsAddUpByItemIdAndItemsLeaveAtZero()
		{
			var data = new InventorySaveData();
			// Two separate new saves compare equal with ==, so equality goes by content, not by
			// reference.
			Assert.True(data == new InventorySaveData());

			data.SetItem(new CharacterData { Id = "hero" }, offset: 2);
			data.SetItem(new CharacterData { Id = "hero" }, offset: 3);
			data.SetItem(new CharacterData { Id = "minion" }, offset: 1);
			// Offsets add up per item id: a fresh CharacterData with Id hero finds the entry, 2 +
			// 3 = 5.
			Assert.Equal(5, (int)data.Items[new CharacterData { Id = "hero" }]);
			Assert.False(data == new InventorySaveData());

			data.SetItem(new CharacterData { Id = "hero" }, offset: -1);
			Assert.Equal(4, (int)data.Items[new CharacterData { Id = "hero" }]);

			data.SetItem(new CharacterData { Id = "minion" }, offset: -1);
			// minion goes 1 - 1 = 0 and hero is set to 0 outright; both entries leave instead of
			// staying at zero, so the save equals a fresh one again.
			data.SetItem(new CharacterData { Id = "hero" }, value: 0);
			Assert.Empty(data.Items);
			Assert.True(data == new InventorySaveData());

			data.SetItem(new CharacterData { Id = "hero" }, offset: 7);
			data.Reset();
			Assert.Empty(data.Items);
		}

		[Fact]
		public void ItemsOfOneKindCountTogetherWhicheverInstanceIsGiven()
		{
			var data = new InventorySaveData();

			data.SetItem(new BoosterBomb(), offset: 2);
			data.SetItem(new BoosterBomb(), offset: 1);
			data.SetItem(new BoosterRocket(), offset: 1);
			data.SetItem(new LotteryToken(), offset: 4);

			// Three entries, not four: the second BoosterBomb instance adds to the first, 2 + 1 =
			// 3.
			Assert.Equal(3, data.Items.Count);
			Assert.Equal(3, (int)data.Items[new BoosterBomb()]);
			Assert.Equal(1, (int)data.Items[new BoosterRocket()]);
			Assert.Equal(4, (int)data.Items[new LotteryToken()]);
		}
	
		[Fact]
		public void InventoryReadBackFromItsSaveHoldsTheSameItemsAndAmounts()
		{
			var data = new InventorySaveData();
			data.SetItem(new BoosterBomb(), offset: 3);
			data.SetItem(new LotteryToken(), offset: 2);
			data.SetItem(new CharacterData { Id = "hero" }, offset: 1);

			var read = JsonConvert.DeserializeObject<InventorySaveData>(JsonConvert.SerializeObject(data));

			Assert.True(read == data);
			// The key read back from JSON is a BoosterBomb again, so the item's concrete type
			// survives serialization.
			Assert.IsType<BoosterBomb>(Assert.Single(read.Items.Keys, item => item.Id == new BoosterBomb().Id));
			Assert.Equal(1, (int)read.Items[new CharacterData { Id = "hero" }]);
		}

		/// <summary>
		/// The economy's lives are the balance the life manager counts: none yet is 0, and the
		/// trial event's start, which sets the life manager's lives to the economy's, changes none.
		/// </summary>
		[Fact]
		public void TheEconomysLivesAreTheLivesTheLifeManagerCounts()
		{
			GameRun.InWorld(application =>
			{
				var (levels, lives) = LifeManagerTests.AddLives(application);
				var economy = Find.First<Economy>();
				Assert.Equal(0, economy.GetLives());

				lives.GainLife(CurrencyType.Life, 5);
				lives.Lives = economy.GetLives();

				Assert.Equal(5u, levels.GetPlayerLives(CurrencyType.Life));
			});
		}
	}
}
