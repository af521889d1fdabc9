using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Game.Collections
{
	/// <summary>
	/// Parameterless construction starts from an empty sequence.
	/// </summary>
	public class History<T> : IEnumerable<T>
	{
		private readonly List<T> items;
		/// <summary>
		/// Get-only with no setter, so only a constructor can assign Top.
		/// </summary>
		public T Top { get; }

		public History ()
			: this(Enumerable.Empty<T>())
		{
		}

		public History(IEnumerable<T> collection)
		{
		}

		public void Clear()
		{
		}

		public void Add(T item)
		{
		}

		/// <summary>
		/// Enumerates the backing list directly, so changing that list during a foreach makes the
		/// enumerator throw.
		/// </summary>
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
