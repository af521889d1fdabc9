using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


namespace Ixtarex.Util
{
    public static class MoreLinq {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Shuffle(this System.Collections.IList source, System.Random rng, int firstElements = -1)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Populate<T>(this T[] arr, T value)
		{
		}

		/// <summary>
		/// Private adapter that wraps a Func&lt;T, T, int&gt; as an IComparer&lt;T&gt;; being
		/// nested, only MoreLinq can use it.
		/// </summary>
		private class Comparer<T> : IComparer<T>
		{
			private Func<T, T, int> compare;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public Comparer(Func<T, T, int> compare)
			{
			}
		}
    }
}
