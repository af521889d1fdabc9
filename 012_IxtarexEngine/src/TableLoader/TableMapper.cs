using System;

namespace Ixtarex.Engine.TableLoader
{
	/// <summary>
	/// Builds the reading of a table's rows into T: each column into the property of its name.
	/// </summary>
	public class TableMapper<T>
	{
		public Func<TableRow, T> Build()
		{
			return row => row.Json.ToObject<T>();
		}
	}
}
