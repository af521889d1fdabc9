using Ixtarex.Engine;

namespace Game.LevelEnd
{
	/// <summary>
	/// The confetti shown when a level is won (LevelEndSequence spawns it as a prefab instance).
	/// </summary>
	public class LevelEndConfetti : Component
	{
	}
}
