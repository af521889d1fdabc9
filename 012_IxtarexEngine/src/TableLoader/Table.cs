using System.Linq;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine.TableLoader
{
	/// <summary>
	/// A data table's rows, as read from its file: an array of rows, one object a row.
	/// </summary>
	public class Table
	{
		private readonly JArray rows;

		public Table(JArray rows)
		{
			this.rows = rows;
		}

		/// <summary>
		/// Every row of the table with its columns by name.
		/// </summary>
		public TableSelection Select()
		{
			return new TableSelection(this.rows.OfType<JObject>().Select(row => new TableRow(row)).ToList());
		}

		/// <summary>
		/// Reads rows into T (its settable properties are the columns).
		/// </summary>
		public static TableMapper<T> Mapper<T>()
		{
			return new TableMapper<T>();
		}
	}
}
