namespace Ixtarex.Engine
{
	/// <summary>
	/// A 2D collider in the shape of its object's mesh.
	/// </summary>
	[Component("Physics/MeshCollider2D", false)]
	public class MeshCollider2D : PolygonCollider2D
	{
	}
}
