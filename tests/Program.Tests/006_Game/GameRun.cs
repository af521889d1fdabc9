using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using Game.Components;
using Ixtarex.Engine;
using Stubs;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// Runs the program headless on the native stand-in, as the start does, hands the action the
	/// application once its world is there, then stops the loop and destroys the application.
	/// </summary>
	static class GameRun
	{
		public static void InWorld(Action<GameApplication> action)
		{
			// Each run starts as a first install: no player's save is left by an earlier one.
			string save = Path.Combine(AppContext.BaseDirectory, "Save", nameof(PlayerSaveStorage) + ".json");
			if (File.Exists(save))
				File.Delete(save);
			NativeStandIn.Map(typeof(GameApplication).Assembly);
			NativeStandIn.SetFrameLimit(100000);
			Exception failure = null;
			MainLoop.Start(new string[0], MainLoop.ModeType.NativeHostsDotNet, argument =>
			{
				var application = GameApplication.Create(new GameApplication.Arguments { Headless = true });
				SendOrPostCallback step = null;
				step = state =>
				{
					if (application.World == null)
					{
						application.Context.Post(step, null);
						return;
					}
					try
					{
						action(application);
					}
					catch (Exception e)
					{
						failure = e;
					}
					MainLoop.Stop();
				};
				application.Context.Post(step, null);
				return 0;
			});
			GameApplication.Destroy();
			if (failure != null)
				ExceptionDispatchInfo.Capture(failure).Throw();
		}
	}
}
