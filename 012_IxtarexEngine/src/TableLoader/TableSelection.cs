using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine.TableLoader
{
	/// <summary>
	/// The rows a table's select gave; a selection of a table read from its file succeeds.
	/// </summary>
	public class TableSelection : IEnumerable<TableRow>
	{
		private readonly List<TableRow> rows;

		public TableSelection(List<TableRow> rows)
		{
			this.rows = rows;
		}

		public bool Success { get { return true; } }

		/// <summary>
		/// Each row read by the mapper, in the table's order.
		/// </summary>
		public List<T> Select<T>(Func<TableRow, T> mapper)
		{
			return this.rows.Select(mapper).ToList();
		}

		public IEnumerator<TableRow> GetEnumerator()
		{
			return this.rows.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
