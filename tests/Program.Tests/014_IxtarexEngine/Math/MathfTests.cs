/*
 * Checks the clamped blends, rounding, approximate comparison and range mapping of Mathf and
 * MathUtils on worked values.
 */
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.EngineMath
{
	/// <summary>
	/// The clamps, blends, rounding and range mapping that Mathf and MathUtils carry.
	/// </summary>
	public class MathfTests
	{
		[Fact]
		public void BlendsClampTheirParameter()
		{
			Assert.Equal(15f, Mathf.Lerp(10, 20, 0.5f));
			Assert.Equal(20f, Mathf.Lerp(10, 20, 3));
			// (-4 - -5) / (-1 - -5) = 1/4; a value past the end clamps to 1.
			Assert.Equal(0.25f, MathUtils.InverseLerp(-5, -1, -4));
			Assert.Equal(1f, MathUtils.InverseLerp(-5, -1, 7));
			// Equal ends give 0 instead of dividing by zero.
			Assert.Equal(0f, MathUtils.InverseLerp(2, 2, 7));
			Assert.Equal(1f, Mathf.Clamp01(1.5f));
		}

		[Fact]
		public void RoundingAndComparison()
		{
			// Halves go to the even neighbour.
			Assert.Equal(2, Mathf.RoundToInt(2.5f));
			Assert.Equal(4, Mathf.RoundToInt(3.5f));
			Assert.Equal(3, MathUtils.CeilToInt(2.01f));
			// The tolerance grows with magnitude: 0.5 apart at a million passes, while 0.001 apart
			// at one fails.
			Assert.True(Mathf.Approximately(1000000f, 1000000.5f));
			Assert.False(Mathf.Approximately(1f, 1.001f));
		}

		[Fact]
		public void TransformRangeMapsAlongItsCurve()
		{
			Assert.Equal(150f, MathUtils.TransformRange(0, 10, 100, 200, 5));
			Assert.Equal(200f, MathUtils.TransformRange(0, 10, 100, 200, 50));
			Assert.Equal(0.7071f, MathUtils.TransformRange(0, 1, 0, 1, 0.5f, MapTo.Sinus), 4);
		}
	}
}
