using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// One table read from a JSON file: its rows, in the file's order.
	/// </summary>
	public class JsonTable<T>
	{
		public List<T> Values { get; set; }
	}
}
