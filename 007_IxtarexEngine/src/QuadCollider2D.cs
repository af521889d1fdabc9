using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A polygon collider of four corners, given one by one; the collision category it belongs to
	/// and the categories it collides with.
	/// </summary>
	[Component("Physics/QuadCollider2D", false)]
	public class QuadCollider2D : PolygonCollider2D
	{
		private readonly Vector2[] vertices = new Vector2[4];

		public CategoryFlag Category { get; set; }

		public CategoryFlag Mask { get; set; }

		public Vector2 Vertex0 { set { SetVertex(0, value); } }

		public Vector2 Vertex1 { set { SetVertex(1, value); } }

		public Vector2 Vertex2 { set { SetVertex(2, value); } }

		public Vector2 Vertex3 { set { SetVertex(3, value); } }

		private void SetVertex(int index, Vector2 value)
		{
			vertices[index] = value;
			Points = new List<Vector2>(vertices);
		}
	}
}
