using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.Internal
{
	/// <summary>
	/// Compares by reference: two entries are the same only when they are the same instance (a
	/// value type, boxed apart, is never the same as another entry).
	/// </summary>
	public class TReferenceComparer<T> : IEqualityComparer<T>
	{
		public bool Equals(T x, T y)
		{
			return ReferenceEquals(x, y);
		}

		public int GetHashCode(T obj)
		{
			return RuntimeHelpers.GetHashCode(obj);
		}
	}
}
