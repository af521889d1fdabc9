/*
 * Holds a game object's components and routes every change through Insert or RemoveAt. Each add or
 * remove raises its Before event, changes the list, then raises the after event with the same
 * args. The indexer setter, Add, Remove and Clear are built on those two, and reads go straight to
 * the inner list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A game object's components, in order. BeforeItemAdded and BeforeItemRemoved are raised
	/// before the list changes, ItemAdded and ItemRemoved after; the game object attaches and
	/// detaches the component through them.
	/// </summary>
	public class ObservableComponentList : IList<Component>, IReadOnlyList<Component>
	{
		private readonly List<Component> list = new List<Component>();

		public ObservableComponentList(GameObject owner)
		{
			this.Owner = owner;
		}

		public GameObject Owner { get; private set; }

		public event IndexedComponentListItemDelegate BeforeItemAdded;
		public event IndexedComponentListItemDelegate ItemAdded;
		public event IndexedComponentListItemDelegate BeforeItemRemoved;
		public event IndexedComponentListItemDelegate ItemRemoved;

		public int Count { get { return this.list.Count; } }

		bool ICollection<Component>.IsReadOnly { get { return false; } }

		public Component this[int index]
		{
			get { return this.list[index]; }
			set
			{
				// Replacing by index is a remove followed by an insert, so handlers see both
				// removal events before both add events.
				this.RemoveAt(index);
				this.Insert(index, value);
			}
		}

		public void Add(Component item)
		{
			this.Insert(this.list.Count, item);
		}

		public void Insert(int index, Component item)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			var args = new IndexedComponentListItemArgs(item, index);
			// If a Before handler throws, the list is left unchanged.
			this.BeforeItemAdded?.Invoke(args);
			this.list.Insert(index, item);
			this.ItemAdded?.Invoke(args);
		}

		public bool Remove(Component item)
		{
			// With duplicates, only the first occurrence is removed.
			int index = this.list.IndexOf(item);
			if (index < 0)
				return false;
			this.RemoveAt(index);
			return true;
		}

		public void RemoveAt(int index)
		{
			var args = new IndexedComponentListItemArgs(this.list[index], index);
			this.BeforeItemRemoved?.Invoke(args);
			this.list.RemoveAt(index);
			this.ItemRemoved?.Invoke(args);
		}

		public void Clear()
		{
			// Removing from the last index down keeps the remaining indexes valid. Three items are
			// removed at 2, then 1, then 0, each raising its own events.
			for (int i = this.list.Count - 1; i >= 0; i--)
				this.RemoveAt(i);
		}

		public bool Contains(Component item)
		{
			return this.list.Contains(item);
		}

		public int IndexOf(Component item)
		{
			return this.list.IndexOf(item);
		}

		public void CopyTo(Component[] array, int arrayIndex)
		{
			this.list.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Returning the struct enumerator lets foreach run without boxing it.
		/// </summary>
		public List<Component>.Enumerator GetEnumerator()
		{
			return this.list.GetEnumerator();
		}

		IEnumerator<Component> IEnumerable<Component>.GetEnumerator()
		{
			return this.list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.list.GetEnumerator();
		}
	}
}
