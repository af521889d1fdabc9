using System;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.EngineMath
{
	/// <summary>
	/// Angles convert between degrees and radians, wrap into half a turn either way and blend the short way.
	/// </summary>
	public class AngleTests
	{
		[Fact]
		public void DegreesAndRadiansConvert()
		{
			Assert.Equal(180f, Angle.FromRadians((float)Math.PI).Degrees, 4);
			Assert.Equal(Angle.FromDegrees(90).DegreeValue, Angle.FromRadians((float)(Math.PI / 2)).Degrees, 4);
		}

		[Fact]
		public void WrapsIntoHalfOpenTurn()
		{
			Assert.Equal(-90f, Angle.FromDegrees(270).Normalized.Degrees, 3);
			Assert.Equal(170f, Angle.FromDegrees(-190).Normalized.Degrees, 3);
			Assert.Equal(10f, Angle.FromDegrees(730).Normalized.Degrees, 3);
			// A byte angle is 1/256 of a turn.
			Assert.Equal(90f, Angle.FromByte(64).Degrees, 3);
			Assert.Equal(-90f, Angle.FromByte(192).Degrees, 3);
		}

		[Fact]
		public void LerpTakesTheShorterWayAndFromClampedHoldsTheRange()
		{
			Angle halfway = Angle.Lerp(Angle.FromDegrees(350), Angle.FromDegrees(10), 0.5f);
			Assert.Equal(0f, halfway.Normalized.Degrees, 3);
			Assert.Equal(80f, Angle.FromClamped(100, -80, 80).Degrees, 4);
			Assert.Equal(-80f, Angle.FromClamped(-100, -80, 80).Degrees, 4);
		}
	}
}
