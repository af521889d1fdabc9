namespace Game.DataTables
{
	/// <summary>
	/// The row about to be overwritten.
	/// </summary>
	public class PreCommit
	{
		public string RowId { get; }

		public PreCommit(string rowId)
		{
			RowId = rowId;
		}
	}
}
