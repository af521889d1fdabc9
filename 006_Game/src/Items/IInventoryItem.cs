namespace Game.Items
{
	/// <summary>
	/// Something the player's inventory holds and counts. Two items with the same Id are the same
	/// item: the inventory adds up their amounts.
	/// </summary>
	public interface IInventoryItem
	{
		/// <summary>
		/// The item's id, as the tables and the save data name it.
		/// </summary>
		string Id { get; }
	}
}
