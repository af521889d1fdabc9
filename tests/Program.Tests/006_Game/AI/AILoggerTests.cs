using System.IO;
using Game.AI;
using Ixtarex.Logs;
using Xunit;

namespace Program.Tests.AI
{
	/// <summary>
	/// The AI run's CSV log: entries reach it through the log router, one line each. Run alone,
	/// since the router is shared and other tests log through it.
	/// </summary>
	[Collection("AILog")]
	[CollectionDefinition("AILog", DisableParallelization = true)]
	public class AILoggerTests
	{
		[Fact]
		public void WritesOneCsvLinePerStringEntryThroughTheRouter()
		{
			var stream = new MemoryStream();
			var writer = new StreamWriter(stream) { AutoFlush = true };
			var logger = new AILogger("step", writer);
			Log.AddLogger(logger);
			try
			{
				Log.Info("AI", "12");
				Log.Write(new LogEntry(LogLevel.Info, "AI", "7", "cluster"));
				Log.Write(new LogEntry(LogLevel.Info, "AI", 42, "dropped"));
			}
			finally
			{
				Log.RemoveLogger(logger);
			}
			string[] lines = System.Text.Encoding.UTF8.GetString(stream.ToArray()).TrimEnd().Split('\n');
			Assert.Equal(new[] { "step,12", "step,7,cluster" }, System.Array.ConvertAll(lines, l => l.TrimEnd('\r')));
		}
	}
}
