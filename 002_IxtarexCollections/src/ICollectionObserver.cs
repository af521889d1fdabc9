namespace Ixtarex.Collections
{
	/// <summary>
	/// Receives the same four notifications as the hooks of ObservableCollection, for an observer
	/// handed to the collection's constructor.
	/// </summary>
	public interface ICollectionObserver<T>
	{
		void OnItemAdded(T item, int index);
		void OnItemRemoved(T item, int index);
		void OnBeforeItemAdded(T item, int index);
		void OnBeforeItemRemoved(T item, int index);
	}
}
