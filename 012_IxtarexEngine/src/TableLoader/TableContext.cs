namespace Ixtarex.Engine.TableLoader
{
	/// <summary>
	/// What a table reaches besides its own rows: the other tables.
	/// </summary>
	public class TableContext
	{
		public TableSystem TableSystem { get; } = new TableSystem();
	}
}
