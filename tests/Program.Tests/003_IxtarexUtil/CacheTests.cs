/*
 * Checks two utilities: a cache that builds each value on first use and can be pruned, and a
 * helper that changes a field through a changing handler and then a changed handler. The first
 * test is built so that threads contend for the same keys. The second test chains three changes so
 * that the text collected by the changed handler records only the changes that took effect.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;
using Xunit;

namespace Program.Tests.Util
{
	public class CacheTests
	{
		[Fact]
		public void ConcurrentCacheMakesEachValueOnce()
		{
			// Counted with Interlocked because the factory may run on many threads at once.
			var made = 0;
			var cache = new ConcurrentCache<int, string>(key => { Interlocked.Increment(ref made); return "v" + key; });

			// A hundred lookups over keys 0 to 9, run in parallel, so each key is asked for about
			// ten times at once.
			Parallel.For(0, 100, i => Assert.Equal("v" + i % 10, cache[i % 10]));

			// Ten builds for ten keys shows that no key's value was made twice, even under
			// contention.
			Assert.Equal(10, made);
			Assert.Equal(10, cache.Count);
			// Clean removes the entries its predicate accepts; every value except "v3" matches, so
			// only key 3 is left.
			cache.Clean(x => x != "v3");
			Assert.Equal(new[] { 3 }, cache.Keys);
			Assert.Equal(new[] { "v3" }, cache.Values);
		}

		[Fact]
		public void ChangeValueCanBeCancelledOrAdjustedByTheChangingHandler()
		{
			var value = 1;
			var changed = "";
			ValueChangedEventHandler<int> onChanged = (s, e) => changed += e.OldValue + ">" + e.NewValue + " ";

			// A cancelled change leaves the field at 1, and the changed handler is not called.
			ValueChanging.ChangeValue(ref value, 2, null, (s, e) => e.Cancel = true, onChanged);
			Assert.Equal(1, value);
			// The changing handler swaps in its own value, 2 times 10, which is what gets stored.
			ValueChanging.ChangeValue(ref value, 2, null, (s, e) => e.AdjustedValue = e.NewValue * 10, onChanged);
			Assert.Equal(20, value);
			// Setting 20 again, the value the field already holds, must not reach the changed
			// handler.
			ValueChanging.ChangeValue(ref value, 20, null, null, onChanged);

			// Only the adjusted change was reported, and it gives the adjusted value 20 as its new
			// value.
			Assert.Equal("1>20 ", changed);
		}
	}
}
