using System;
using System.Collections.Generic;
using System.Threading;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Work for a world's native side, queued from any thread and run on the engine thread when the
	/// world flushes it. Rendering holds the queue's guard, so no queued work runs while it draws.
	/// </summary>
	public class NativeCommandQueue
	{
		/// <summary>
		/// Each world's queue; lock the table while looking one up.
		/// </summary>
		public static readonly Dictionary<World, NativeCommandQueue> worldCommandQueues = new Dictionary<World, NativeCommandQueue>();

		private readonly Queue<Action> commands = new Queue<Action>();
		private readonly object guard = new object();

		/// <summary>
		/// Makes the world's queue (once).
		/// </summary>
		public static void CreateWorldCommandQueues(World world)
		{
			lock (worldCommandQueues)
			{
				if (!worldCommandQueues.ContainsKey(world))
					worldCommandQueues.Add(world, new NativeCommandQueue());
			}
		}

		public void Enqueue(Action command)
		{
			lock (this.commands)
				this.commands.Enqueue(command);
		}

		/// <summary>
		/// Runs the work queued so far, in order, under the guard.
		/// </summary>
		public void Flush()
		{
			using (this.CreateGuard())
			{
				while (true)
				{
					Action command;
					lock (this.commands)
					{
						if (this.commands.Count == 0)
							return;
						command = this.commands.Dequeue();
					}
					command();
				}
			}
		}

		/// <summary>
		/// Holds the queue until disposed: no flush runs meanwhile on another thread.
		/// </summary>
		public IDisposable CreateGuard()
		{
			return new Guard(this.guard);
		}

		private sealed class Guard : IDisposable
		{
			private object owner;

			public Guard(object owner)
			{
				Monitor.Enter(owner);
				this.owner = owner;
			}

			public void Dispose()
			{
				var owner = Interlocked.Exchange(ref this.owner, null);
				if (owner != null)
					Monitor.Exit(owner);
			}
		}
	}
}
