namespace Ixtarex.Engine
{
	/// <summary>
	/// Marks a component that handles collisions: the physics world and the legacy colliders.
	/// </summary>
	public interface ICollisionHandler
	{
	}
}
