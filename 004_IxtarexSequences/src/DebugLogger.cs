using System;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Where the sequence loader reports what it skips; the standard error stream unless the host
	/// sets another sink.
	/// </summary>
	public static class DebugLogger
	{
		public static Action<string> Sink;

		public static void Log(string message)
		{
			(Sink ?? Console.Error.WriteLine)(message);
		}
	}
}
