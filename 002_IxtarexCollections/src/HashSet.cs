/*
 * Subclasses the framework HashSet<T> so that it also implements ISet, adding no behaviour of its
 * own. Each constructor passes its comparer or starting items straight to the matching base
 * constructor.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	public partial class HashSet<T> : System.Collections.Generic.HashSet<T>, ISet
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HashSet()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HashSet(IEqualityComparer<T> comparer) : base(comparer)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HashSet(IEnumerable<T> collection) : base(collection)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HashSet(IEnumerable<T> collection, IEqualityComparer<T> comparer) : base(collection, comparer)
		{
		}
	}
}
