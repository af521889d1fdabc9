using Manhattan;

namespace Game.DataTables
{
	/// <summary>
	/// A bundle that holds a data table: its name, and the JSON of a row in one of its parts.
	/// </summary>
	public interface IDataTableBundle
	{
		string TableName { get; }

		string GetPartJson(Bundle.Part part, string rowId);
	}
}
