namespace Game.Boosters
{
	using Game.Components;
	using Game.Inventories;
	using Game.Items;
	using Ixtarex.Logs;

	/// <summary>
	/// Sets the stock of an item in the world's Inventory component (Api.Inventories.SetInventory).
	/// </summary>
	public class InventorySetter
	{
		/// <summary>
		/// Sets the item's stock to value; a stock of zero or less takes the item out of the
		/// inventory. Does nothing without an inventory.
		/// </summary>
		public void Call(IInventoryItem item, int value, ConsumeInventorySource source)
		{
			var inventory = Find.First<Inventory>();
			if (inventory == null)
				return;

			inventory.SaveData.SetItem(item, value: value);
			Log.Debug("Inventory", $"{item.Id} set to {value}: {source.Reason}");
		}
	}
}
