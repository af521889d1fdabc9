using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	public static class Extensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void QuickSelectRecurse<T>(List<T> list, int count, int left, int right, Func<T, T, int> comparison)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void PartialSortRecurse<T>(List<T> list, int count, int left, int right, Func<T, T, int> comparison)
		{
		}
	}
}
