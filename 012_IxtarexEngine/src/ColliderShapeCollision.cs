namespace Ixtarex.Engine
{
	/// <summary>
	/// One shape's side of a collision, as a CollisionResult holds it.
	/// </summary>
	public struct ColliderShapeCollision
	{
	}
}
