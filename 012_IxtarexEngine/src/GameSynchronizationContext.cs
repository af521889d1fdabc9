using System;
using System.Collections.Generic;
using System.Threading;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A synchronization context that queues the work posted to it and runs that work when the
	/// thread that owns it calls Update, once a frame. The engine, worker, loader and render threads
	/// each pump one.
	/// </summary>
	public class GameSynchronizationContext : SynchronizationContext
	{
		readonly Queue<KeyValuePair<SendOrPostCallback, object>> queue = new Queue<KeyValuePair<SendOrPostCallback, object>>();

		/// <summary>
		/// Raised on the posting thread each time work is queued, so a waiting thread can wake.
		/// </summary>
		public event Action SynchronizationInserted;

		/// <summary>
		/// The context of the worker threads.
		/// </summary>
		public static GameSynchronizationContext WorkerContext { get; set; } = new GameSynchronizationContext();

		/// <summary>
		/// The context of the loading threads.
		/// </summary>
		public static GameSynchronizationContext LoaderContext { get; set; } = new GameSynchronizationContext();

		/// <summary>
		/// The context of the render thread.
		/// </summary>
		public static GameSynchronizationContext RenderContext { get; set; } = new GameSynchronizationContext();

		/// <summary>
		/// The current thread's context when it is a GameSynchronizationContext, else null.
		/// </summary>
		public static new GameSynchronizationContext Current
		{
			get { return SynchronizationContext.Current as GameSynchronizationContext; }
		}

		public override void Post(SendOrPostCallback d, object state)
		{
			lock (this.queue)
				this.queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state));
			this.SynchronizationInserted?.Invoke();
		}

		/// <summary>
		/// Runs at once when called from the thread that pumps this context; otherwise queues the
		/// work and waits until Update has run it.
		/// </summary>
		public override void Send(SendOrPostCallback d, object state)
		{
			if (SynchronizationContext.Current == this)
			{
				d(state);
				return;
			}

			using (var done = new ManualResetEventSlim(false))
			{
				Exception error = null;
				this.Post(x =>
				{
					try { d(x); }
					catch (Exception e) { error = e; }
					finally { done.Set(); }
				}, state);
				done.Wait();
				if (error != null)
					throw new AggregateException(error);
			}
		}

		public override SynchronizationContext CreateCopy()
		{
			return this;
		}

		/// <summary>
		/// Runs the work queued so far, on the calling thread with this context current. Work queued
		/// while it runs waits for the next Update.
		/// </summary>
		public void Update()
		{
			int count;
			lock (this.queue)
				count = this.queue.Count;

			var previous = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(this);
			try
			{
				for (int i = 0; i < count; i++)
				{
					KeyValuePair<SendOrPostCallback, object> work;
					lock (this.queue)
						work = this.queue.Dequeue();
					work.Key(work.Value);
				}
			}
			finally
			{
				SynchronizationContext.SetSynchronizationContext(previous);
			}
		}
	}
}
