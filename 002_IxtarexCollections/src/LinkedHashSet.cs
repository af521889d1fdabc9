using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	public partial class LinkedHashSet<T> : ICollection<T>
	{
		/// <summary>
		/// Maps each item to its node in list. The two must always hold the same items, or a lookup
		/// returns a node that is no longer in the order.
		/// </summary>
		private readonly Dictionary<T, LinkedListNode<T>> dictionary;
		/// <summary>
		/// Holds the items in insertion order. Both fields are readonly, so Clear has to empty them
		/// in place and cannot replace them.
		/// </summary>
		private readonly LinkedList<T> list;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LinkedHashSet()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public LinkedHashSet(IEqualityComparer<T> comparer)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void ICollection<T>.Add(T item)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear() // from interface: System.Collections.Generic.ICollection
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CopyTo(T[] array, int arrayIndex)
		{
		}

		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// Virtual, so a subclass can report itself read-only.
		/// </summary>
		public virtual bool IsReadOnly
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}
	}
}
