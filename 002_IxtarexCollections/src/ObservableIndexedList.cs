using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	public partial class ObservableIndexedList<T> : ObservableCollection<T>, IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable, IList, ICollection
	{
		private IndexedListItemDelegate<T> itemAdded;
		private IndexedListItemDelegate<T> itemRemoved;
		private IndexedListItemDelegate<T> beforeItemAdded;
		private IndexedListItemDelegate<T> beforeItemRemoved;
		private bool raiseChange;
		private Action changingEvent;
		private Action changedEvent;
		private List<T> list;
		/// <summary>
		/// Maps each item to a position. A dictionary holds one value per key, so a duplicate item
		/// can map to only one of its positions, and Dictionary rejects a null key.
		/// </summary>
		private Dictionary<T, int> indices;
		private static IndexedListItemArgs<T> _forceInstance;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableIndexedList()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableIndexedList(ICollectionObserver<T> observer)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableIndexedList(int capacity)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ObservableIndexedList(IEnumerable<T> collection)
		{
		}

		/// <summary>
		/// index may be 0..Count. Count appends, and anything else lies outside the range
		/// List&lt;T&gt;.Insert accepts.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Insert(int index, T item) // from interface: System.Collections.Generic.IList
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveAt(int index)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveAt(int index, bool skipUpdate)
		{
		}

		public T this[int index]
		{
			// List<T> throws ArgumentOutOfRangeException for an index outside 0..Count-1.
			get { return list[index]; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(T item) // from interface: System.Collections.Generic.ICollection
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear() // from interface: System.Collections.Generic.ICollection
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyTo(T[] array, int arrayIndex) // from interface: System.Collections.Generic.ICollection
		{
		}

		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnItemAdded(T item, int index)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnItemRemoved(T item, int index)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnItemRemoved(T item, int index, bool skipUpdate)
		{
		}

		/// <summary>
		/// Receives the index the item will occupy, before the list changes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnBeforeItemAdded(T item, int index)
		{
		}

		/// <summary>
		/// Receives the index the item still holds, before it is taken out.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnBeforeItemRemoved(T item, int index)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnChanging()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnChanged()
		{
		}

		public event IndexedListItemDelegate<T> ItemAdded
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public event IndexedListItemDelegate<T> ItemRemoved
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public event IndexedListItemDelegate<T> BeforeItemAdded
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public event IndexedListItemDelegate<T> BeforeItemRemoved
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public event Action Changing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		public event Action Changed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		bool ICollection<T>.IsReadOnly
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		bool IList.IsReadOnly
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		bool IList.IsFixedSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		object ICollection.SyncRoot
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		bool ICollection.IsSynchronized
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		object IList.this[int index]
		{
			// Returns the typed item as object, so a value-type T is boxed on each read.
			get { return this[index]; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IList.Insert(int index, object value) // from interface: System.Collections.IList
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IList.Remove(object value) // from interface: System.Collections.IList
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ICollection.CopyTo(Array array, int index) // from interface: System.Collections.ICollection
		{
		}

		private partial struct SafeEnumerator : IEnumerator<T>, IEnumerator, IDisposable
		{
			/// <summary>
			/// Public, so the position can be read or changed from outside the enumerator.
			/// </summary>
			public int index;
			private ObservableIndexedList<T> list;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public SafeEnumerator(ObservableIndexedList<T> list)
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void list_ItemAdded(IndexedListItemArgs<T> e)
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void list_ItemRemoved(IndexedListItemArgs<T> e)
			{
			}

			public T Current
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Dispose() // from interface: System.IDisposable
			{
			}

			object IEnumerator.Current
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				get;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Reset() // from interface: System.Collections.IEnumerator
			{
			}
		}
	}
}
