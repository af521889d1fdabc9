/*
 * Checks that NaturalComparer orders strings by the value of the numbers inside them, not
 * character by character. It covers numbers past the 64-bit range, leading zeros, null, and use
 * through the non-generic IComparer.
 */
using System.Collections;
using System.Linq;
using Ixtarex.Util;
using Xunit;

namespace Program.Tests.Util
{
	public class NaturalComparerTests
	{
		[Fact]
		public void NumbersInsideNamesSortByValue()
		{
			var names = new[] { "file10", "file2", "file1", "file02b", "file" };

			var sorted = names.OrderBy(x => x, new NaturalComparer()).ToArray();

			// A name with no number sorts first, and "file02b" equals "file2" up to its extra "b",
			// so it follows it; 10 sorts after 2 by value.
			Assert.Equal(new[] { "file", "file1", "file2", "file02b", "file10" }, sorted);
		}

		[Fact]
		public void LongNumbersLeadingZerosNullAndTheNonGenericForm()
		{
			var comparer = new NaturalComparer();

			// Both numbers are larger than a 64-bit integer can hold, yet they must still be
			// ordered by value.
			Assert.True(comparer.Compare("v99999999999999999999", "v100000000000000000000") < 0);
			// Equal values written with different numbers of zeros must not compare as equal.
			Assert.True(comparer.Compare("a007", "a7") != 0);
			// The value, 7 against 8, decides before the leading zeros do.
			Assert.True(comparer.Compare("a7", "a008") < 0);
			// Null sorts before any string.
			Assert.True(comparer.Compare(null, "a") < 0);
			Assert.Equal(0, comparer.Compare("x1", "x1"));

			// ArrayList.Sort takes a non-generic IComparer, so the comparer must implement it as
			// well.
			var list = new ArrayList { "b10", "b9" };
			list.Sort(comparer);
			Assert.Equal(new object[] { "b9", "b10" }, list.ToArray());
		}
	}
}
