/*
 * Exposes a read-only list of tetrahedral mesh cells together with an axis-aligned bounding box.
 */
namespace Ixtarex.Engine
{
	public interface IPointCloudField
	{
		System.Collections.Generic.IReadOnlyList<TetrahedralMesh.Cell> Cells { get; }
		AxisBox3 BoundingBox { get; }
	}
}
