using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Util
{
	/// <summary>
	/// Appending to a sequence that may still be null, as Traversal's recursive walks build their
	/// results: a null sequence counts as empty.
	/// </summary>
	public static class ComboExtensions
	{
		/// <summary>
		/// The sequence followed by the item.
		/// </summary>
		public static IEnumerable<T> Combo<T>(this IEnumerable<T> sequence, T item)
		{
			return (sequence ?? Enumerable.Empty<T>()).Concat(new[] { item });
		}

		/// <summary>
		/// The sequence followed by the other sequence.
		/// </summary>
		public static IEnumerable<T> Combo<T>(this IEnumerable<T> sequence, IEnumerable<T> other)
		{
			return (sequence ?? Enumerable.Empty<T>()).Concat(other ?? Enumerable.Empty<T>());
		}
	}
}
