namespace Ixtarex.Engine
{
	/// <summary>
	/// A component that belongs to the scene itself: on the world's root it is not one of the
	/// global components that replace each other by type.
	/// </summary>
	public class SceneComponent : Component
	{
	}
}
