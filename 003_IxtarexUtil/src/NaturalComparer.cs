using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace Ixtarex.Util
{
    /// <summary>
    /// Implements both the generic and non-generic IComparer, so it fits either kind of sort call.
    /// </summary>
    public class NaturalComparer : IComparer<string>, System.Collections.IComparer
    {
        private Dictionary<string, string[]> table;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public NaturalComparer()
		{
		}
	}
}
