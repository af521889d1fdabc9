/*
 * Keeps a set of distinct items that several threads can change at once. It stores each item as a
 * key of a ConcurrentDictionary whose value is always true and never read. Add, Remove and
 * Contains map to TryAdd, TryRemove and ContainsKey, so their results come straight from the
 * dictionary. Enumeration yields the keys from the dictionary's own enumerator.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	public partial class ConcurrentHashSet<T> : IEnumerable<T>
	{
		private ConcurrentDictionary<T, bool> dictionary;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConcurrentHashSet()
		{
			dictionary = new ConcurrentDictionary<T, bool>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConcurrentHashSet(IEnumerable<T> range)
		{
			dictionary = new ConcurrentDictionary<T, bool>();
			// Duplicates in range are dropped, because TryAdd returns false for a key already
			// present. This constructor uses the default equality comparer.
			foreach (var item in range)
				dictionary.TryAdd(item, true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConcurrentHashSet(IEqualityComparer<T> comparer)
		{
			dictionary = new ConcurrentDictionary<T, bool>(comparer);
		}

		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return dictionary.Count; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			dictionary.Clear();
		}

		/// <summary>
		/// Returns false when the item is already a member.
		/// </summary>
		public bool Add(T item)
		{
			return dictionary.TryAdd(item, true);
		}

		public bool Remove(T item)
		{
			bool value;
			// The removed value is discarded; only whether a key was removed is returned.
			return dictionary.TryRemove(item, out value);
		}

		public bool Contains(T item)
		{
			return dictionary.ContainsKey(item);
		}

		/// <summary>
		/// Walks the dictionary's keys, so the set may change while it is enumerated.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			foreach (var pair in dictionary)
				yield return pair.Key;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
