using Ixtarex.Engine;

namespace Game.Components
{
	/// <summary>
	/// Marks an object as one of the level's edges.
	/// </summary>
	public class EdgeColliderTag : Component
	{
	}
}
