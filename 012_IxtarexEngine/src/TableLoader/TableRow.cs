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
		}

		private Dictionary<string, object> data;

		/// <summary>
		/// The row's values by column, converted on first use: most readers map the row from Json.
		/// </summary>
		public Dictionary<string, object> Data => this.data ??= this.Json.ToObject<Dictionary<string, object>>();

		/// <summary>
		/// The row as its file holds it.
		/// </summary>
		public JObject Json { get; }
	}
}
