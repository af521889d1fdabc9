using Ixtarex.Engine;

namespace Game.Online
{
	/// <summary>
	/// Restarts the client when the server asks it to: the running world loads its current level
	/// again from the start.
	/// </summary>
	public class LaunchCenter
	{
		public static LaunchCenter Instance { get; } = new LaunchCenter();

		public void Restart()
		{
			World world = GameApplication.Instance?.World;
			if (world?.CurrentLevelArguments != null)
				world.LoadLevel(world.CurrentLevelArguments);
		}
	}
}
