namespace Game.DataTables
{
	/// <summary>
	/// The rule by which the special item generator places an item; its values come from the table as numbers.
	/// </summary>
	public enum ItemGenerationRule
	{
	}
}
