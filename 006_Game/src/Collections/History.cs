/*
 * An ordered history of items that can be appended to, cleared and enumerated oldest first, with
 * Top giving the newest item.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Game.Collections
{
	public class History<T> : IEnumerable<T>
	{
		private readonly List<T> items;
		/// <summary>
		/// The latest item added; the default value when the history is empty.
		/// </summary>
		public T Top => items.Count == 0 ? default(T) : items[items.Count - 1];

		public History ()
			: this(Enumerable.Empty<T>())
		{
		}

		public History(IEnumerable<T> collection)
		{
			// Copies the collection into a new list, so later changes to the source do not affect
			// the history; a null collection throws.
			items = new List<T>(collection);
		}

		public void Clear()
		{
			items.Clear();
		}

		public void Add(T item)
		{
			items.Add(item);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
