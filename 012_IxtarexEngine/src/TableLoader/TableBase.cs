namespace Ixtarex.Engine.TableLoader
{
	/// <summary>
	/// A table that a table loader fills: the loader clears it, then hands it its rows one by one.
	/// </summary>
	public abstract class TableBase
	{
		/// <summary>
		/// Adds one row, read by the loader into an object of the table's row type.
		/// </summary>
		public abstract void AddElement(object element);

		/// <summary>
		/// Removes every row.
		/// </summary>
		public abstract void Clear();
	}
}
