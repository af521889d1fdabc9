using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	public partial class ConcurrentHashSet<T> : IEnumerable<T>
	{
		/// <summary>
		/// Items are the dictionary keys, and ConcurrentDictionary rejects a null key, so a null
		/// item cannot be a member.
		/// </summary>
		private ConcurrentDictionary<T, bool> dictionary;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConcurrentHashSet()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConcurrentHashSet(IEnumerable<T> range)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ConcurrentHashSet(IEqualityComparer<T> comparer)
		{
		}

		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
		}
	}
}
