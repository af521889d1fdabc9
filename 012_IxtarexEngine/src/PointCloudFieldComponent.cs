using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A component that stands for a point cloud field whose points each carry a T (a light
	/// probe, for instance); its cells and box are those of the field it is given.
	/// </summary>
	public abstract class PointCloudFieldComponent<T> : Component, IPointCloudField where T : class
	{
		private PointCloudField pointCloudField;

		/// <summary>
		/// The field; null until one is set, and then Cells is null and BoundingBox empty.
		/// </summary>
		public PointCloudField Field
		{
			get { return pointCloudField; }
			set { pointCloudField = value; }
		}

		public IReadOnlyList<TetrahedralMesh.Cell> Cells { get { return pointCloudField != null ? pointCloudField.Cells : null; } }

		public AxisBox3 BoundingBox { get { return pointCloudField != null ? pointCloudField.BoundingBox : AxisBox3.Empty; } }
	}
}
