namespace Game.DataTables
{
	/// <summary>
	/// The order in which the special item generator places an item; its values come from the table as numbers.
	/// </summary>
	public enum ItemGenerationOrder
	{
	}
}
