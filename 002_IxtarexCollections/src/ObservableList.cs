/*
 * Wraps a List<T> and raises events around each change, with no position map, so IndexOf, Contains
 * and Remove scan the list using the default equality comparer. Each mutation runs Changing, a
 * before-hook, the list change, an after-hook and Changed. Every hook calls the base observer
 * first and then the instance delegates. Clear silences Changing and Changed while it removes
 * items one by one from the end. The nested enumerator listens to ItemAdded and ItemRemoved to
 * shift its position as the list changes during a loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	public partial class ObservableList<T> : ObservableCollection<T>, IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable, IList, ICollection
	{
		/// <summary>
		/// These fields are the handlers behind the four item events. Each stays null until
		/// subscribed, and the hooks check for that.
		/// </summary>
		private IndexedListItemDelegate<T> itemAdded;
		private IndexedListItemDelegate<T> itemRemoved;
		private IndexedListItemDelegate<T> beforeItemAdded;
		private IndexedListItemDelegate<T> beforeItemRemoved;
		/// <summary>
		/// Read by OnChanging and OnChanged; Clear sets it false while its loop runs.
		/// </summary>
		private bool raiseChange;
		private Action changingEvent;
		private Action changedEvent;
		/// <summary>
		/// Holds the items in order; every operation reads or changes positions through it.
		/// </summary>
		private List<T> list;
		private static IndexedListItemArgs<T> _forceInstance;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableList()
		{
			list = new List<T>();
			// Each constructor sets this to true; otherwise Changing and Changed would never fire.
			raiseChange = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableList(ICollectionObserver<T> observer) : base(observer)
		{
			list = new List<T>();
			raiseChange = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableList(int capacity)
		{
			list = new List<T>(capacity);
			raiseChange = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableList(IEnumerable<T> collection)
		{
			// Copies the items in without raising any event.
			list = new List<T>(collection);
			raiseChange = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Insert(int index, T item) // from interface: System.Collections.Generic.IList
		{
			// An index equal to Count appends. Any other value outside 0..Count throws before
			// Changing.
			if (index < 0 || index > list.Count)
				throw new ArgumentOutOfRangeException("index");
			// The order for an insert is Changing, BeforeItemAdded, the insert, ItemAdded, then
			// Changed.
			OnChanging();
			OnBeforeItemAdded(item, index);
			list.Insert(index, item);
			OnItemAdded(item, index);
			OnChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveAt(int index)
		{
			// An out-of-range index throws here, before Changing or any before-hook is raised.
			var item = list[index];
			OnChanging();
			OnBeforeItemRemoved(item, index);
			list.RemoveAt(index);
			OnItemRemoved(item, index);
			OnChanged();
		}

		public T this[int index]
		{
			get { return list[index]; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// A replacement is reported as the old item removed and the new one added at index.
				var old = list[index];
				OnChanging();
				OnBeforeItemRemoved(old, index);
				OnBeforeItemAdded(value, index);
				list[index] = value;
				// A SafeEnumerator sees a removal and then an addition at index. A position at or
				// past index moves back one and forward one and ends where it was.
				OnItemRemoved(old, index);
				OnItemAdded(value, index);
				OnChanged();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(T item) // from interface: System.Collections.Generic.ICollection
		{
			// Appends through Insert, so it shares the range check and the events.
			Insert(list.Count, item);
		}

		/// <summary>
		/// Removes the items from the last to the first, each with its own item events, between a
		/// single Changing and a single Changed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear() // from interface: System.Collections.Generic.ICollection
		{
			OnChanging();
			// Silences the Changing and Changed of each RemoveAt below; only the outer pair fires.
			raiseChange = false;
			for (var i = list.Count - 1; i >= 0; i--)
				RemoveAt(i);
			raiseChange = true;
			OnChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyTo(T[] array, int arrayIndex) // from interface: System.Collections.Generic.ICollection
		{
			list.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return list.Count; }
		}

		public int IndexOf(T item)
		{
			// List<T>.IndexOf returns the first match, or -1, so the cost grows with the list
			// length.
			return list.IndexOf(item);
		}

		public bool Contains(T item)
		{
			// A linear scan with the same equality as IndexOf.
			return list.Contains(item);
		}

		public bool Remove(T item)
		{
			// Only the first match is removed; a duplicate further on stays.
			var index = IndexOf(item);
			if (index < 0)
				return false;
			RemoveAt(index);
			return true;
		}

		/// <summary>
		/// The enumerator follows items added or removed while it runs, so the list may be changed
		/// inside a foreach over it.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			// Returns a new enumerator on each call; it listens to the item events until foreach
			// disposes it.
			return new SafeEnumerator(this);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		int IList.Add(object value)
		{
			// A value that cannot be cast to T throws at the cast, before any event.
			Add((T)value);
			// Reports the last position, which is where Add appended the item.
			return list.Count - 1;
		}

		bool IList.Contains(object value)
		{
			// The is check is false for null and for other types, so those return false without a
			// scan.
			return value is T && Contains((T)value);
		}

		int IList.IndexOf(object value)
		{
			return value is T ? IndexOf((T)value) : -1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnItemAdded(T item, int index)
		{
			// The observer hears first, then the ItemAdded handlers, including any live
			// SafeEnumerator.
			base.OnItemAdded(item, index);
			if (itemAdded != null)
				itemAdded(new IndexedListItemArgs<T>(item, index));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnItemRemoved(T item, int index)
		{
			// The observer is called before the ItemRemoved handlers, so an enumerator adjusts
			// only after the observer has run.
			base.OnItemRemoved(item, index);
			if (itemRemoved != null)
				itemRemoved(new IndexedListItemArgs<T>(item, index));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnBeforeItemAdded(T item, int index)
		{
			base.OnBeforeItemAdded(item, index);
			if (beforeItemAdded != null)
				beforeItemAdded(new IndexedListItemArgs<T>(item, index));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnBeforeItemRemoved(T item, int index)
		{
			base.OnBeforeItemRemoved(item, index);
			if (beforeItemRemoved != null)
				beforeItemRemoved(new IndexedListItemArgs<T>(item, index));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnChanging()
		{
			// raiseChange is off inside Clear, so its removals do not each raise Changing.
			if (raiseChange && changingEvent != null)
				changingEvent();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnChanged()
		{
			// Fires only after the after-hooks have run.
			if (raiseChange && changedEvent != null)
				changedEvent();
		}

		/// <summary>
		/// Explicit accessors wrap the private delegate fields, so the hooks can test and invoke
		/// those fields directly.
		/// </summary>
		public event IndexedListItemDelegate<T> ItemAdded
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				itemAdded += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				itemAdded -= value;
			}
		}

		public event IndexedListItemDelegate<T> ItemRemoved
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				itemRemoved += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				itemRemoved -= value;
			}
		}

		public event IndexedListItemDelegate<T> BeforeItemAdded
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				beforeItemAdded += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				beforeItemAdded -= value;
			}
		}

		public event IndexedListItemDelegate<T> BeforeItemRemoved
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				beforeItemRemoved += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				beforeItemRemoved -= value;
			}
		}

		/// <summary>
		/// Changing fires before any before-hook of a change; Clear raises it just once.
		/// </summary>
		public event Action Changing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				changingEvent += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				changingEvent -= value;
			}
		}

		public event Action Changed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				changedEvent += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				changedEvent -= value;
			}
		}

		bool ICollection<T>.IsReadOnly
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return false; }
		}

		bool IList.IsReadOnly
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return false; }
		}

		bool IList.IsFixedSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return false; }
		}

		object ICollection.SyncRoot
		{
			// Returns the inner list's SyncRoot, so a lock taken through this collection uses that
			// object.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return ((ICollection)list).SyncRoot; }
		}

		bool ICollection.IsSynchronized
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return false; }
		}

		object IList.this[int index]
		{
			get { return this[index]; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Goes through the typed indexer, so the replacement raises the same events.
				this[index] = (T)value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IList.Insert(int index, object value) // from interface: System.Collections.IList
		{
			// Casts and then uses the typed Insert, with its range check and events.
			Insert(index, (T)value);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IList.Remove(object value) // from interface: System.Collections.IList
		{
			// A value that is not a T is ignored rather than cast.
			if (value is T)
				Remove((T)value);
		}

		/// <summary>
		/// Copies through the inner list's non-generic CopyTo, in list order.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ICollection.CopyTo(Array array, int index) // from interface: System.Collections.ICollection
		{
			((ICollection)list).CopyTo(array, index);
		}

		private partial class SafeEnumerator : IEnumerator<T>, IEnumerator, IDisposable
		{
			/// <summary>
			/// The position of Current; it is -1 before the first MoveNext and is shifted by the
			/// handlers below.
			/// </summary>
			public int index;
			private ObservableList<T> list;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public SafeEnumerator(ObservableList<T> list)
			{
				this.list = list;
				index = -1;
				// Once subscribed, the list keeps this enumerator in its delegates until Dispose
				// removes it.
				list.ItemAdded += list_ItemAdded;
				list.ItemRemoved += list_ItemRemoved;
			}

			/// <summary>
			/// An item added at or before the current position moves the current item up by one.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private void list_ItemAdded(IndexedListItemArgs<T> e)
			{
				// At index 2, an insert at 0 moves the current item to 3, and index follows, so
				// that item is not returned twice. While index is -1, an insert at 0 is not
				// counted and will be enumerated.
				if (e.Index <= index)
					index++;
			}

			/// <summary>
			/// An item removed at or before the current position moves it back by one, so the next
			/// item is not skipped.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private void list_ItemRemoved(IndexedListItemArgs<T> e)
			{
				// At index 1, removing the item at 1 makes index 0, so MoveNext lands on the item
				// that slid into position 1.
				if (e.Index <= index)
					index--;
			}

			/// <summary>
			/// Reads through the list's indexer; with index at -1, List&lt;T&gt; throws
			/// ArgumentOutOfRangeException.
			/// </summary>
			public T Current
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get { return list[index]; }
			}

			public bool MoveNext()
			{
				// Count is read on each call, so items appended during the loop are reached. With
				// 3 items and index 2, the method returns false.
				if (index + 1 >= list.Count)
					return false;
				index++;
				return true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Dispose() // from interface: System.IDisposable
			{
				// Unsubscribing is what releases the list's reference to this enumerator.
				list.ItemAdded -= list_ItemAdded;
				list.ItemRemoved -= list_ItemRemoved;
			}

			object IEnumerator.Current
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get { return Current; }
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Reset() // from interface: System.Collections.IEnumerator
			{
				// Rewinds only; the handlers stay attached until Dispose.
				index = -1;
			}
		}
	}
}
