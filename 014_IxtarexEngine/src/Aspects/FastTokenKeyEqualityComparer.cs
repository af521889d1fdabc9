using System;
using System.Collections.Generic;

namespace Ixtarex.Aspects
{
	/// <summary>
	/// Compares keys that carry a name by the name alone, so that a map whose tokens were
	/// computed beforehand (<c>new FastTokenKey(110209137, "AdditionalLayerNames")</c>) is found
	/// from the member's name. Keys without a name compare as <see cref="FastTokenKey"/> does.
	/// </summary>
	public class FastTokenKeyEqualityComparer : IEqualityComparer<FastTokenKey>
	{
		public bool Equals(FastTokenKey x, FastTokenKey y)
		{
			if (x.Name != null || y.Name != null)
				return string.Equals(x.Name, y.Name, StringComparison.Ordinal);
			return x.Equals(y);
		}

		public int GetHashCode(FastTokenKey key)
		{
			return key.Name != null ? StringComparer.Ordinal.GetHashCode(key.Name) : key.GetHashCode();
		}
	}
}
