using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using Ixtarex.Engine;

namespace Program.Tests.OnlineServices
{
	/// <summary>
	/// The program started as 008's Main starts it: the natives mapped to the native stand-in, the
	/// online stand-ins put in place, a headless application created on the native main loop with
	/// the given data paths before the shipped Data folder. Each step runs on the engine thread in a
	/// frame of its own once the world is there; the loop stops after the last one.
	/// </summary>
	internal static class StartedProgram
	{
		public static void Run(string dataPaths, params Action<GameApplication>[] steps)
		{
			Stubs.NativeStandIn.Map(typeof(GameApplication).Assembly);
			Stubs.Online.OnlineStandIns.Install();
			// A guard only: the loop stops itself after the last step.
			Stubs.NativeStandIn.SetFrameLimit(100000);
			Exception failure = null;
			MainLoop.Start(new string[0], MainLoop.ModeType.NativeHostsDotNet, argument =>
			{
				var application = GameApplication.Create(new GameApplication.Arguments { Headless = true, DataPaths = dataPaths });
				int next = 0;
				SendOrPostCallback step = null;
				step = state =>
				{
					if (application.World != null && failure == null && next < steps.Length)
					{
						try
						{
							steps[next++](application);
						}
						catch (Exception e)
						{
							failure = e;
						}
					}
					if (failure != null || next == steps.Length)
						MainLoop.Stop();
					else
						application.Context.Post(step, null);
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
