/*
 * Checks that ObservableIndexedList keeps each item's position lookup in step with the list
 * through insert, remove, replace and clear, and which events these raise.
 */
using System.Collections.Generic;
using Ixtarex.Collections;
using Xunit;

namespace Program.Tests.Collections
{
	public class ObservableIndexedListTests
	{
		[Fact]
		public void PositionsFollowInsertsRemovalsAndReplacements()
		{
			var list = new ObservableIndexedList<string>(new[] { "a", "b", "c" });
			var added = new List<string>();
			list.ItemAdded += e => added.Add(e.Item + "@" + e.Index);

			// Inserting at 0 shifts a, b and c to positions 1, 2 and 3.
			list.Insert(0, "z");
			Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { list.IndexOf("z"), list.IndexOf("a"), list.IndexOf("b"), list.IndexOf("c") });

			list.Remove("a");
			Assert.Equal(-1, list.IndexOf("a"));
			Assert.False(list.Contains("a"));
			Assert.Equal(new[] { 0, 1, 2 }, new[] { list.IndexOf("z"), list.IndexOf("b"), list.IndexOf("c") });

			list[1] = "y";
			Assert.Equal(-1, list.IndexOf("b"));
			Assert.Equal(1, list.IndexOf("y"));
			// Remove raises no ItemAdded, so the log holds only the insert and the replacement of
			// b by y at 1.
			Assert.Equal(new[] { "z@0", "y@1" }, added);
		}

		[Fact]
		public void ClearEmptiesTheListAndItsPositions()
		{
			var list = new ObservableIndexedList<string>(new[] { "a", "b" });
			var removed = new List<string>();
			list.ItemRemoved += e => removed.Add(e.Item);

			list.Clear();

			Assert.Empty(list);
			Assert.False(list.Contains("a"));
			// Clear removes from the last item, so b is reported before a.
			Assert.Equal(new[] { "b", "a" }, removed);
			list.Add("a");
			// After a clear, positions start again from 0.
			Assert.Equal(0, list.IndexOf("a"));
		}
	}
}
