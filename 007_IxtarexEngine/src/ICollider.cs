namespace Ixtarex.Engine
{
	/// <summary>
	/// Marks a component as a collider: the 2D colliders and the legacy colliders.
	/// </summary>
	public interface ICollider
	{
	}
}
