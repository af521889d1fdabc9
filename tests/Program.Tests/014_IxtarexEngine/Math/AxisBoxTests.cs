/*
 * Checks AxisBox3 and AxisBox2 by their bounds, which the six-number constructors take as the x, y
 * and z ranges in turn.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.EngineMath
{
	/// <summary>
	/// Axis-aligned boxes: their corners, what they hold, and merging with empty boxes.
	/// </summary>
	public class AxisBoxTests
	{
		[Fact]
		public void MergeSkipsEmptyBoxes()
		{
			AxisBox3 unit = new AxisBox3(-Vector3.Half, Vector3.Half);
			AxisBox3 far = new AxisBox3(new Vector3(2, 0, 0), new Vector3(3, 1, 1));
			AxisBox3 both = AxisBox3.Merge(new List<AxisBox3> { unit, AxisBox3.Empty, far });
			// Unit spans -0.5..0.5 on each axis, and far spans x 2..3 with y and z 0..1, so the
			// merge spans x -0.5..3 and y, z -0.5..1.
			Assert.Equal(new AxisBox3(-0.5f, 3, -0.5f, 1, -0.5f, 1), both);
			Assert.True(AxisBox3.Merge(new List<AxisBox3>()).IsEmpty);
			// (1,0,0) lies in the gap between the two boxes, inside only the merged one.
			Assert.True(both.Contains(new Vector3(1, 0, 0)) && !unit.Contains(new Vector3(1, 0, 0)));
		}

		[Fact]
		public void CreateFromPointsMovesThemFirst()
		{
			Vector3[] points = { new Vector3(1, 2, 3), new Vector3(-1, 0, 5) };
			Assert.Equal(new AxisBox3(-1, 1, 0, 2, 3, 5), AxisBox3.CreateFromPoints(points, null));
			Matrix4 move = Matrix4.Identity;
			// Row 3 holds the translation, so column 1 moves y by 10: 0..2 becomes 10..12.
			move[3, 1] = 10;
			Assert.Equal(new AxisBox3(-1, 1, 10, 12, 3, 5), AxisBox3.CreateFromPoints(points, move));
		}

		[Fact]
		public void CornersAndMeasures()
		{
			AxisBox3 box = new AxisBox3(0, 4, 1, 2, 0, 3);
			Assert.Equal(box.Min, box.Corner0);
			Assert.Equal(box.Max, box.Corner7);
			// Corner bits pick the max per axis: 3 takes max x and y with min z, and 4 takes max z
			// only.
			Assert.Equal(new Vector3(4, 2, 0), box.Corner3);
			Assert.Equal(new Vector3(0, 1, 3), box.Corner4);
			// Half the XZ diagonal: sqrt(4² + 3²) / 2 = 2.5.
			Assert.Equal(2.5f, box.XZRadius, 5);
			Assert.Equal(4f, box.Width);
			Assert.Equal(2 * (4 * 1 + 1 * 3 + 3 * 4), box.Area);
			Assert.Equal(0f, AxisBox3.Empty.Area);
		}

		[Fact]
		public void FlatBoxes()
		{
			AxisBox2 around = new AxisBox2(new Vector2(1, 2), 5);
			Assert.Equal(new Vector2(-4, -3), around.Min);
			Assert.Equal(new Vector2(10, 10), around.Size);
			// x0 above x1 is an empty box, replaced outright by merging.
			AxisBox2 empty = new AxisBox2(x0: 95, x1: -95, z0: 95, z1: -95);
			Assert.True(empty.IsEmpty);
			Assert.Equal(around, AxisBox2.Merge(empty, around));
			// Contains3 sees the box in the z = 0 plane.
			Assert.True(around.Contains3(new Vector3(1, 2, 0)));
			Assert.False(around.Contains3(new Vector3(1, 2, 1)));
			Assert.False(around.Contains3(new Vector3(1, 20, 0)));
		}
	}
}
