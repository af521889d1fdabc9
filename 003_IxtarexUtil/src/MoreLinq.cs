using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


namespace Ixtarex.Util
{
    public static class MoreLinq {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ForEach<T>(this IEnumerable<T> enumerable, Action<T> action)
		{
			foreach (var item in enumerable)
				action(item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		/// <summary>
		/// Fisher-Yates shuffle in place. With firstElements at 0 or more, only that many items
		/// are drawn to the front, and the rest of the list stays unshuffled.
		/// </summary>
		public static void Shuffle(this System.Collections.IList source, System.Random rng, int firstElements = -1)
		{
			var count = firstElements < 0 ? source.Count : Math.Min(firstElements, source.Count);
			for (var i = 0; i < count; i++)
			{
				var j = rng.Next(i, source.Count);
				var item = source[i];
				source[i] = source[j];
				source[j] = item;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Populate<T>(this T[] arr, T value)
		{
			for (var i = 0; i < arr.Length; i++)
				arr[i] = value;
		}

		/// <summary>
		/// Each item with its place in the sequence, from 0.
		/// </summary>
		public static IEnumerable<(int Index, T Value)> Enumerate<T>(this IEnumerable<T> enumerable)
		{
			int index = 0;
			foreach (var item in enumerable)
				yield return (index++, item);
		}

		/// <summary>
		/// A dictionary of the items, keyed and valued by the selectors; a repeated key keeps the last.
		/// </summary>
		public static Dictionary<TKey, TValue> ToDict<T, TKey, TValue>(this IEnumerable<T> enumerable, Func<T, TKey> key, Func<T, TValue> value)
		{
			var dict = new Dictionary<TKey, TValue>();
			foreach (var item in enumerable)
				dict[key(item)] = value(item);
			return dict;
		}

		/// <summary>
		/// Sets each pair into the dictionary; a key already there takes the new value.
		/// </summary>
		public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> dict, IEnumerable<KeyValuePair<TKey, TValue>> pairs)
		{
			foreach (var pair in pairs)
				dict[pair.Key] = pair.Value;
		}

		/// <summary>
		/// At most count of the items with the greatest key, drawn at random among them.
		/// </summary>
		public static List<T> MaxWithRandomizedDraw<T>(this IEnumerable<T> items, Func<T, int> key, int count)
		{
			var best = new List<T>();
			int max = int.MinValue;
			foreach (var item in items)
			{
				int value = key(item);
				if (value > max)
				{
					max = value;
					best.Clear();
				}
				if (value == max)
					best.Add(item);
			}
			best.Shuffle(new Random());
			return best.GetRange(0, Math.Min(count, best.Count));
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
				this.compare = compare;
			}

			public int Compare(T x, T y)
			{
				return compare(x, y);
			}
		}
    }
}
