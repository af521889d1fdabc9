using System.Collections.Generic;
using Manhattan;

namespace Game.DataTables
{
	/// <summary>
	/// A bundle holding one data table, as the JSON of its rows by part and row id.
	/// </summary>
	public class DataTablesBundle : Bundle, IDataTableBundle
	{
		public Dictionary<Part, Dictionary<string, string>> Rows = new Dictionary<Part, Dictionary<string, string>>();

		public string TableName => name;

		public string GetPartJson(Part part, string rowId)
			=> Rows.TryGetValue(part, out var rows) && rows.TryGetValue(rowId, out var json) ? json : null;
	}
}
