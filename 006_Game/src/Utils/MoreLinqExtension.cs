using System.Collections.Generic;
using System.Linq;

namespace Game.Utils
{
	public static class MoreLinqExtension
	{
		/// <summary>
		/// Pairs each item with its place in the sequence, from 0.
		/// </summary>
		public static IEnumerable<IndexedValue<int, T>> AsIndexValue<T>(this IEnumerable<T> items)
		{
			return items.Select((item, index) => new IndexedValue<int, T>(index, item));
		}
	}
}
