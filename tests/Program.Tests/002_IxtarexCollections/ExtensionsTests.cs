/*
 * Checks QuickSelect and PartialSort, the list extensions that move a list's smallest items to its
 * front by a comparison, against a fully sorted copy of the same list, for counts from none to
 * all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Collections;
using Xunit;

namespace Program.Tests.Collections
{
	public class ExtensionsTests
	{
		static List<int> Shuffled(int count, int seed)
		{
			var random = new Random(seed);
			// Each value is x % 7 * 10 plus 0 to 4, so the list has many duplicates; for example,
			// x = 0 and x = 7 both fall in 0 to 4.
			return Enumerable.Range(0, count).Select(x => x % 7 * 10 + random.Next(5)).ToList();
		}

		[Fact]
		public void QuickSelectMovesTheSmallestItemsToTheFront()
		{
			foreach (var count in new[] { 0, 1, 5, 19, 20 })
			{
				var list = Shuffled(20, count);
				var expected = list.OrderBy(x => x).ToList();

				list.QuickSelect(count, (a, b) => a.CompareTo(b));

				Assert.Equal(expected.Take(count), list.Take(count).OrderBy(x => x));
				// The list must still hold the same items in some order, with none lost or
				// duplicated.
				Assert.Equal(expected, list.OrderBy(x => x));
			}
		}

		[Fact]
		public void PartialSortSortsOnlyTheFront()
		{
			foreach (var count in new[] { 0, 1, 5, 20 })
			{
				var list = Shuffled(20, count);
				var expected = list.OrderBy(x => x).ToList();

				list.PartialSort(count, (a, b) => a.CompareTo(b));

				Assert.Equal(expected.Take(count), list.Take(count));
				Assert.Equal(expected, list.OrderBy(x => x));
			}
		}
	}
}
