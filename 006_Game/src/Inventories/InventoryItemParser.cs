namespace Game.Inventories
{
	/// <summary>
	/// Inventory item parser
	/// </summary>
    public static class InventoryItemParser
    {
    }
}
