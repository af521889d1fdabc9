using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The application's first state, where it initializes; entering it again restarts the
	/// game's start.
	/// </summary>
	public class AppInitState : Component
	{
	}
}
