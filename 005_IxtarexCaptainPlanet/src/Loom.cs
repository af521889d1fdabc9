using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Ixtarex.CaptainPlanet
{
	/// <summary>
	/// Hands work to the main thread: the thread that first uses Loom (the engine's thread, which
	/// creates the online services) is LoomThread, and work queued from any other thread runs there
	/// on the next Update.
	/// </summary>
	public static class Loom
	{
		static readonly ConcurrentQueue<Action> queued = new ConcurrentQueue<Action>();

		public static Thread LoomThread { get; } = Thread.CurrentThread;

		public static void QueueOnMainThread(Action action)
		{
			queued.Enqueue(action);
		}

		/// <summary>
		/// Runs the queued work; called each frame on LoomThread.
		/// </summary>
		public static void Update()
		{
			Action action;
			while (queued.TryDequeue(out action))
				action();
		}
	}
}
