/*
 * Pairs an item with its list position; the observable lists pass one to each item handler.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	public struct IndexedListItemArgs<T>
	{
		public T Item;
		public int Index;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IndexedListItemArgs(T item, int index)
		{
			Item = item;
			Index = index;
		}
	}
}
