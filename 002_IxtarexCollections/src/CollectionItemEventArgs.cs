/*
 * Carries one item for event handlers. The setter is private, so the item is fixed once the
 * constructor sets it.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	public class CollectionItemEventArgs<T> : EventArgs
	{
		private T item;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CollectionItemEventArgs(T item)
		{
			Item = item;
		}

		public T Item
		{
			get { return item; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				item = value;
			}
		}
	}
}
