using System.Linq;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.Rendering
{
	/// <summary>
	/// The culling grid buckets objects by their bounds seen from above, into every cell they span.
	/// </summary>
	public class CullingGridTests
	{
		[Fact]
		public void AnObjectIsKeptInEveryCellItsGroundBoundsSpan()
		{
			var grid = new CullingGrid(2f, info => new Vector2(info.bounds.Center.X, info.bounds.Center.Z));
			// X 1..5 and Z 1..3 with cells of 2: keys (0,0)..(2,1), six cells; Y plays no part.
			var wide = new PvsManager.ObjectInfo { bounds = new AxisBox3(new Vector3(1, -50, 1), new Vector3(5, 50, 3)) };
			var small = new PvsManager.ObjectInfo { bounds = new AxisBox3(new Vector3(-0.5f, 0, 0.5f), new Vector3(-0.25f, 1, 0.75f)) };

			grid.Add(wide);
			grid.Add(small);

			Assert.Equal(6, grid.AllPoints.Count(p => p == wide));
			Assert.Equal(1, grid.AllPoints.Count(p => p == small));

			// A new position selector re-cells what is there; nothing is lost or doubled.
			grid.PositionSelector = info => Vector2.Zero;
			Assert.Equal(7, grid.AllPoints.Count());
		}
	}
}
