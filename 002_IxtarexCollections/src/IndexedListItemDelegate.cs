namespace Ixtarex.Collections
{
	/// <summary>
	/// Handler of the item events of ObservableList and ObservableIndexedList.
	/// </summary>
	public delegate void IndexedListItemDelegate<T>(IndexedListItemArgs<T> e);
}
