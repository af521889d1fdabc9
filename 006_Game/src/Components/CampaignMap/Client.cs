using System;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
	/// <summary>
	/// The running game as its tools reach it: its states and its world's loading.
	/// </summary>
	public static class Client
	{
		/// <summary>
		/// The game runs once its application has a world; a unit test's started world counts as
		/// well (allowUnitTest).
		/// </summary>
		public static bool IsRunning(bool allowUnitTest = false) => GameApplication.Instance?.World != null;

		/// <summary>
		/// The state of the running game, of the type asked for.
		/// </summary>
		public static T GetGameState<T>() where T : GameState, new() => new T();

		/// <summary>
		/// An observer that waits for the state T; null when the game does not run.
		/// </summary>
		public static GameState.Observer GetObserver<T>() where T : GameState, new() => IsRunning(true) ? new GameState.Observer() : null;

		/// <summary>
		/// The state the game starts from; outside a running game it leads to no main state.
		/// </summary>
		public static GameState Init { get; } = new GameState();

		/// <summary>
		/// The main world's level loading, told when it starts and when it has ended.
		/// </summary>
		public static event EventHandler<World.LoadingEventArgs> LoadingEvent
		{
			add
			{
				var world = GameApplication.Instance?.World;
				if (world == null)
					return;
				world.PreLoadingScene += value;
				world.LoadedScene += value;
			}
			remove
			{
				var world = GameApplication.Instance?.World;
				if (world == null)
					return;
				world.PreLoadingScene -= value;
				world.LoadedScene -= value;
			}
		}
	}
}
