/*
 * Keeps distinct items in the order they were first added. A Dictionary maps each item to its
 * LinkedListNode, and a LinkedList holds the order. Membership checks use the dictionary, and the
 * stored node lets Remove unlink an item without walking the list. Every change updates both
 * structures together, so each key has exactly one node and Count can be read from the dictionary.
 * Enumeration and CopyTo follow the linked list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	public partial class LinkedHashSet<T> : ICollection<T>
	{
		private readonly Dictionary<T, LinkedListNode<T>> dictionary;
		private readonly LinkedList<T> list;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LinkedHashSet()
		{
			dictionary = new Dictionary<T, LinkedListNode<T>>();
			list = new LinkedList<T>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LinkedHashSet(IEqualityComparer<T> comparer)
		{
			dictionary = new Dictionary<T, LinkedListNode<T>>(comparer);
			list = new LinkedList<T>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ICollection<T>.Add(T item)
		{
			Add(item);
		}

		/// <summary>
		/// Appends the item at the end of the order; returns false, and keeps the first position,
		/// when it is already a member.
		/// </summary>
		public bool Add(T item)
		{
			// Checked first so that a duplicate never adds an orphan node to the list. A null item
			// throws from the Dictionary.
			if (dictionary.ContainsKey(item))
				return false;
			dictionary.Add(item, list.AddLast(item));
			return true;
		}

		public bool Remove(T item)
		{
			LinkedListNode<T> node;
			// The stored node is what lets the list removal below skip a search.
			if (!dictionary.TryGetValue(item, out node))
				return false;
			// Both structures drop the item together, which keeps them the same size.
			dictionary.Remove(item);
			list.Remove(node);
			return true;
		}

		public bool Contains(T item)
		{
			return dictionary.ContainsKey(item);
		}

		public IEnumerator<T> GetEnumerator()
		{
			// The LinkedList enumerator throws InvalidOperationException if the set is changed
			// during the loop.
			return list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear() // from interface: System.Collections.Generic.ICollection
		{
			dictionary.Clear();
			list.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyTo(T[] array, int arrayIndex)
		{
			list.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return dictionary.Count; }
		}

		public virtual bool IsReadOnly
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return false; }
		}
	}
}
