using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Collections
{
	public static class Extensions
	{
		/// <summary>
		/// Moves the count smallest items, by comparison, to the front of the list, in no particular
		/// order.
		/// </summary>
		public static void QuickSelect<T>(this List<T> list, int count, Func<T, T, int> comparison)
		{
			QuickSelectRecurse(list, count, 0, list.Count - 1, comparison);
		}

		/// <summary>
		/// Sorts only the count smallest items, by comparison, into the front of the list.
		/// </summary>
		public static void PartialSort<T>(this List<T> list, int count, Func<T, T, int> comparison)
		{
			PartialSortRecurse(list, count, 0, list.Count - 1, comparison);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void QuickSelectRecurse<T>(List<T> list, int count, int left, int right, Func<T, T, int> comparison)
		{
			if (left >= right)
				return;
			var pivot = Partition(list, left, right, comparison);
			if (pivot > count)
				QuickSelectRecurse(list, count, left, pivot - 1, comparison);
			else if (pivot < count - 1)
				QuickSelectRecurse(list, count, pivot + 1, right, comparison);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void PartialSortRecurse<T>(List<T> list, int count, int left, int right, Func<T, T, int> comparison)
		{
			if (left >= right)
				return;
			var pivot = Partition(list, left, right, comparison);
			PartialSortRecurse(list, count, left, pivot - 1, comparison);
			if (pivot < count - 1)
				PartialSortRecurse(list, count, pivot + 1, right, comparison);
		}

		/// <summary>
		/// Splits list[left..right] around its middle item and returns where that item lands.
		/// </summary>
		private static int Partition<T>(List<T> list, int left, int right, Func<T, T, int> comparison)
		{
			Swap(list, (left + right) / 2, right);
			var pivot = list[right];
			var store = left;
			for (var i = left; i < right; i++)
			{
				if (comparison(list[i], pivot) < 0)
					Swap(list, i, store++);
			}
			Swap(list, store, right);
			return store;
		}

		private static void Swap<T>(List<T> list, int a, int b)
		{
			var item = list[a];
			list[a] = list[b];
			list[b] = item;
		}
	}
}
