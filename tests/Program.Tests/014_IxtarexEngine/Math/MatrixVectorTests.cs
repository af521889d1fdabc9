/*
 * Pins down the engine's conventions with worked numbers: which way Cross points, that vector Lerp
 * clamps, which way a quaternion turns, and that matrices act on row vectors, so the left factor
 * applies first. Near compares vectors within 1e-5 and prints both on failure.
 */
using System;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.EngineMath
{
	/// <summary>
	/// Products of vectors, quaternions and matrices: handedness, rotation direction, row-vector
	/// order.
	/// </summary>
	public class MatrixVectorTests
	{
		private static void Near(Vector3 expected, Vector3 actual)
		{
			Assert.True((expected - actual).Length < 1e-5f, expected + " != " + actual);
		}

		[Fact]
		public void VectorProducts()
		{
			// Right × Up gives Front, and swapping the factors gives Back, which fixes the
			// handedness.
			Near(Vector3.Front, Vector3.Cross(Vector3.Right, Vector3.Up));
			Near(Vector3.Back, Vector3.Cross(Vector3.Up, Vector3.Right));
			// 4 + 10 + 18 = 32; the distance is the long side of a 3-4-5 triangle.
			Assert.Equal(32f, Vector3.Dot(new Vector3(1, 2, 3), new Vector3(4, 5, 6)));
			Assert.Equal(5f, Vector3.Distance(new Vector3(1, 1, 1), new Vector3(4, 5, 1)));
			Near(new Vector3(1, 2, 3), Vector3.Lerp(Vector3.Zero, new Vector3(2, 4, 6), 0.5f));
			// A weight of 5 clamps to 1, giving the end point.
			Near(new Vector3(2, 4, 6), Vector3.Lerp(Vector3.Zero, new Vector3(2, 4, 6), 5));
			Assert.Equal(new Vector2(4, 6), (new Vector2(1, 2) + new Vector2(1, 1)) * 2);
			Assert.Equal(new Vector2(1, 3), Vector2.Lerp(Vector2.Zero, new Vector2(2, 6), 0.5f));
			Assert.Equal(new Vector2(2, 6), Vector2.Lerp(Vector2.Zero, new Vector2(2, 6), 5));
			Assert.Equal(new Vector2(0.6f, 0.8f), new Vector2(3, 4).AsNormalized());
		}

		[Fact]
		public void QuaternionRotatesAndComposes()
		{
			Quaternion quarterYaw = new Quaternion(Vector3.UnitY, Angle.FromDegrees(90));
			// A positive quarter turn about Y carries Front onto Right.
			Near(Vector3.Right, quarterYaw * Vector3.Front);
			Quaternion halfYaw = quarterYaw * quarterYaw;
			Near(Vector3.Back, halfYaw * Vector3.Front);
			Near(Vector3.Front, Quaternion.Identity * Vector3.Front);
			// b first, then a.
			Quaternion quarterPitch = new Quaternion(Vector3.UnitX, Angle.FromDegrees(90));
			Near(quarterYaw * (quarterPitch * Vector3.Front), (quarterYaw * quarterPitch) * Vector3.Front);
		}

		[Fact]
		public void LookRotationTurnsFrontAlongTheDirection()
		{
			Vector3 direction = new Vector3(3, 4, -2);
			Near(Vector3.Normalize(direction), Quaternion.LookRotation(direction) * Vector3.Front);
			// No roll: the rotated Right stays level.
			Assert.Equal(0f, (Quaternion.LookRotation(direction) * Vector3.Right).Y, 5);
			// Straight up is handled, even though it is parallel to Up.
			Near(Vector3.Up, Quaternion.LookRotation(new Vector3(0, 2, 0)) * Vector3.Front);
			// A zero direction falls back to identity.
			Assert.Equal(Quaternion.Identity, Quaternion.LookRotation(Vector3.Zero));
		}

		[Fact]
		public void MatrixProductsUseRowVectors()
		{
			Matrix4 scale = new Matrix4(2, 0, 0, 0, 0, 2, 0, 0, 0, 0, 2, 0, 0, 0, 0, 1);
			Matrix4 move = Matrix4.Identity;
			// Row 3 is the translation, and column 0 is x.
			move[3, 0] = 10;
			// Scale first, then move: (1,1,1) becomes (12,2,2).
			Vector4 p = new Vector4(1, 1, 1, 1) * (scale * move);
			Assert.Equal(new Vector4(12, 2, 2, 1), p);
			// Move first: (11, 1, 1), then doubled, gives (22, 2, 2).
			Assert.Equal(new Vector4(22, 2, 2, 1), new Vector4(1, 1, 1, 1) * (move * scale));
			// A direction (w = 0) is not moved.
			Assert.Equal(new Vector4(2, 0, 0, 0), new Vector4(1, 0, 0, 0) * (scale * move));
			// Matrix4.identity, the lowercase member, also leaves a product unchanged.
			Assert.Equal(scale, Matrix4.identity * scale);
			// Element [row * 4 + column]: the translation row starts at 12.
			Assert.Equal(10f, (scale * move)[12]);
		}
	}
}
