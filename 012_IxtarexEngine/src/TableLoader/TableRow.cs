using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.TableLoader
{
	/// <summary>
	/// One row of a table: its columns' values by the columns' names.
	/// </summary>
	public class TableRow
	{
		public TableRow(JObject row)
		{
			this.Json = row;
			this.Data = row.ToObject<Dictionary<string, object>>();
		}

		public Dictionary<string, object> Data { get; }

		/// <summary>
		/// The row as its file holds it.
		/// </summary>
		public JObject Json { get; }
	}
}
