namespace Ixtarex.Engine.TableLoader
{
	/// <summary>
	/// One row of a table, found in its table under its key (the row's "Id" column).
	/// The row's columns are the settable properties of the derived class.
	/// </summary>
	public class GenericElement<TKey>
	{
		/// <summary>
		/// The row's key, which the loader takes from its "Id" column.
		/// </summary>
		public TKey Key { get { return this.mTableKey; } set { this.mTableKey = value; } }

		/// <summary>
		/// The key's field, which a row's own key column may set.
		/// </summary>
		protected TKey mTableKey;

		public GenericElement()
		{
		}

		public GenericElement(TKey key)
		{
			this.Key = key;
		}

		/// <summary>
		/// Stores a column's value in its backing field (the column setters' form).
		/// </summary>
		protected void AssignTo<TValue>(out TValue field, TValue value)
		{
			field = value;
		}
	}
}
