using System;
using Ixtarex.Engine;
using Ixtarex.Logs;

namespace Game.Components.CampaignMap
{
	/// <summary>
	/// A state of the game, read off its world.
	/// </summary>
	public class GameState
	{
		/// <summary>
		/// The state this one leads to; none unless set.
		/// </summary>
		public GameState Main { get; set; }

		/// <summary>
		/// The game is in this state now.
		/// </summary>
		public virtual bool IsCurrent => true;

		/// <summary>
		/// Waits for a state of the game.
		/// </summary>
		public class Observer
		{
			/// <summary>
			/// Runs the action with the state T once the game is in it: at once when it is, else when
			/// the main world has loaded a level that brings it.
			/// </summary>
			public void Await<T>(Action<T> action, Parameters parameters) where T : GameState, new()
			{
				var state = new T();
				if (state.IsCurrent)
				{
					Run(action, state, parameters);
					return;
				}
				var world = GameApplication.Instance?.World;
				if (world == null)
					return;
				EventHandler<World.LoadingEventArgs> loaded = null;
				loaded = (sender, args) =>
				{
					if (!state.IsCurrent)
						return;
					world.LoadedScene -= loaded;
					Run(action, state, parameters);
				};
				world.LoadedScene += loaded;
			}

			/// <summary>
			/// A safe run logs the action's error instead of throwing it.
			/// </summary>
			private static void Run<T>(Action<T> action, T state, Parameters parameters)
			{
				if (!parameters.Safe)
				{
					action(state);
					return;
				}
				try
				{
					action(state);
				}
				catch (Exception e)
				{
					Log.Error(e.ToString());
				}
			}

			public class Parameters
			{
				public bool Safe { get; set; } = true;
			}
		}
	}
}
