using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Xunit;

namespace Program.Tests.Launcher
{
	/// <summary>
	/// The program's Main, called as the runtime calls it: the command line is read into the
	/// application's arguments, or refused.
	/// </summary>
	[Collection("Start")]
	public class LauncherTests
	{
		class Recorder : ILogger
		{
			public readonly List<string> Messages = new List<string>();
			public void EntryAdded(LogEntry entry) { Messages.Add(entry.Message); }
		}

		internal static void RunMain(params string[] args)
		{
			typeof(GameApplication).Assembly.EntryPoint.Invoke(null, new object[] { args });
		}

		[Fact]
		public void StartsHeadlessRunsTheGivenFramesAndEnds()
		{
			var recorder = new Recorder();
			Log.AddLogger(recorder);
			try
			{
				RunMain("--headless", "--frames", "2");
			}
			finally
			{
				Log.RemoveLogger(recorder);
			}

			Assert.Equal(0, Environment.ExitCode);
			Assert.Contains("Application created (headless)", recorder.Messages);
			Assert.Contains("Game definition loaded: Program", recorder.Messages);
			Assert.Contains("World created", recorder.Messages);
			// The definition's first level is not shipped: its load ends in the loading error.
			Assert.Contains(recorder.Messages, message => message.StartsWith("Level Levels/Start.level could not be loaded", StringComparison.Ordinal));
			Assert.Contains("Main loop ended after 2 frames of the world", recorder.Messages);
			Assert.Null(GameApplication.Instance);
		}

		[Theory]
		[InlineData("--no-such-option")]
		[InlineData("--level")]
		[InlineData("--port", "eighty")]
		[InlineData("--frames", "-1")]
		[InlineData("stray")]
		public void AWrongCommandLineIsRefused(params string[] args)
		{
			try
			{
				RunMain(args);
				Assert.Equal(2, Environment.ExitCode);
				Assert.Null(GameApplication.Instance);
			}
			finally
			{
				Environment.ExitCode = 0;
			}
		}
	}
}
