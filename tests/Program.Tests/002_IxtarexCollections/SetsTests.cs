/*
 * Checks the collection library's sets: LinkedHashSet's insertion order and ConcurrentHashSet's
 * uniqueness under parallel adds.
 */
using System.Linq;
using System.Threading.Tasks;
using Ixtarex.Collections;
using Xunit;

namespace Program.Tests.Collections
{
	public class SetsTests
	{
		[Fact]
		public void LinkedHashSetKeepsInsertionOrder()
		{
			var set = new LinkedHashSet<string>();
			Assert.True(set.Add("c"));
			set.Add("a");
			set.Add("b");

			Assert.False(set.Add("c"));
			Assert.Equal(new[] { "c", "a", "b" }, set);

			set.Remove("c");
			// Removing and re-adding c moves it to the end.
			set.Add("c");
			Assert.Equal(new[] { "a", "b", "c" }, set);
			Assert.Equal(3, set.Count);

			set.Clear();
			Assert.Empty(set);
			Assert.False(set.Contains("a"));
		}

		[Fact]
		public void ConcurrentHashSetHoldsEachItemOnceAcrossThreads()
		{
			var set = new ConcurrentHashSet<int>();

			// A thousand adds of only 100 distinct values race across threads, so each value must
			// be kept once.
			Parallel.For(0, 1000, i => set.Add(i % 100));

			Assert.Equal(100, set.Count);
			Assert.Equal(Enumerable.Range(0, 100), set.OrderBy(x => x));
			Assert.True(set.Remove(5));
			Assert.False(set.Remove(5));
			Assert.Equal(99, set.Count);
		}
	}
}
