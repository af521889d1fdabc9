using Ixtarex.Logs;

namespace Game
{
	/// <summary>
	/// The developer's console: what the game writes to it goes to the log.
	/// </summary>
	public static class CheatConsole
	{
		public static void WriteWarn(string message)
		{
			Log.Warning(nameof(CheatConsole), message);
		}
	}
}
