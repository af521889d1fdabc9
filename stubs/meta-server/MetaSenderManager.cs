// Stand-in for the game's meta server (not part of this program): the tool-spending reports go to the log.
namespace Game.Boosters
{
	using Ixtarex.Logs;

	/// <summary>
	/// Reports the player's spending of in-level tools (the stock left after a use).
	/// </summary>
	public class MetaSenderManager
	{
		private static readonly MetaSenderManager instance = new MetaSenderManager();

		public static MetaSenderManager GetInstance() => instance;

		public void OnHammersSpent(int stock) => Log.Info("Meta", $"hammers spent, {stock} left");

		public void OnRowClearerSpent(int stock) => Log.Info("Meta", $"row clearers spent, {stock} left");
	}
}
