namespace Game.DataTables
{
	/// <summary>
	/// The priority of a DLC dependency row; its values come from the table as numbers.
	/// </summary>
	public enum DLCPriority
	{
	}
}
