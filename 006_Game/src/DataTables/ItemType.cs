namespace Game.DataTables
{
	/// <summary>
	/// The kind of an item row of the item table; its values come from the table as numbers.
	/// </summary>
	public enum ItemType
	{
	}
}
