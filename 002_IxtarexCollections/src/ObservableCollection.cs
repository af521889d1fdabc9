/*
 * Holds an optional observer and forwards four item hooks to it: before and after an add, and
 * before and after a remove, each with the item and its index. It stores no items itself.
 * Subclasses override the hooks and call the base to reach the observer before raising their own
 * events.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	public class ObservableCollection<T>
	{
		/// <summary>
		/// Null when the parameterless constructor is used; in that case every hook does nothing.
		/// </summary>
		private ICollectionObserver<T> observer;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableCollection()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableCollection(ICollectionObserver<T> observer)
		{
			this.observer = observer;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnItemAdded(T item, int index)
		{
			if (observer != null)
				observer.OnItemAdded(item, index);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnItemRemoved(T item, int index)
		{
			if (observer != null)
				observer.OnItemRemoved(item, index);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnBeforeItemAdded(T item, int index)
		{
			if (observer != null)
				observer.OnBeforeItemAdded(item, index);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnBeforeItemRemoved(T item, int index)
		{
			if (observer != null)
				observer.OnBeforeItemRemoved(item, index);
		}
	}
}
