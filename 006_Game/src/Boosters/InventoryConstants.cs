namespace Game.Boosters
{
	using Game.Items;

	/// <summary>
	/// The inventory items of the in-level tools, as keys of the player's inventory.
	/// </summary>
	public static class InventoryConstants
	{
		public static readonly IInventoryItem HAMMER = new BoosterHammer();
		public static readonly IInventoryItem ROW_CLEARER = new BoosterRowClearer();
		public static readonly IInventoryItem COLUMN_CLEARER = new BoosterColumnClearer();
	}
}
