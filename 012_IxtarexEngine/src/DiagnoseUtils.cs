using System;
using System.Threading;
using Ixtarex.Logs;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Diagnostics of the engine thread: blocks in which no work may be posted to the engine's
	/// synchronization context (a post there would wait for a frame that the block itself holds),
	/// and messages by severity.
	/// </summary>
	public static class DiagnoseUtils
	{
		[ThreadStatic]
		private static int blockDepth;

		/// <summary>
		/// True inside a SyncContextBlock on this thread.
		/// </summary>
		public static bool InSyncContextBlock { get { return blockDepth > 0; } }

		/// <summary>
		/// Marks a block of engine work; disposing the result ends it. Blocks nest.
		/// </summary>
		public static IDisposable SyncContextBlock()
		{
			return new Block();
		}

		public static void Log(LogSeverity severity, string format, params object[] args)
		{
			var message = args == null || args.Length == 0 ? format : string.Format(format, args);
			switch (severity)
			{
			case LogSeverity.Error:
				Ixtarex.Logs.Log.Error("Engine", message);
				break;
			case LogSeverity.Warning:
				Ixtarex.Logs.Log.Warning("Engine", message);
				break;
			case LogSeverity.Info:
				Ixtarex.Logs.Log.Info("Engine", message);
				break;
			default:
				Ixtarex.Logs.Log.Debug("Engine", message);
				break;
			}
		}

		private sealed class Block : IDisposable
		{
			private bool disposed;

			public Block()
			{
				++blockDepth;
			}

			public void Dispose()
			{
				if (this.disposed)
					return;
				this.disposed = true;
				--blockDepth;
			}
		}
	}
}
