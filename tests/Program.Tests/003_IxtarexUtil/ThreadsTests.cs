/*
 * Checks the threading helpers: a fixed-size thread pool that runs an init callback on each
 * worker, returns a task for each queued action, and runs a terminate callback on Dispose;
 * MoreThread.Start running work on a background thread; and VolatileReference, which follows the
 * object it wraps when that object is swapped for another.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;
using Xunit;

namespace Program.Tests.Util
{
	public class ThreadsTests
	{
		[Fact]
		public void ThreadPoolRunsQueuedWorkOnItsWorkers()
		{
			var initialized = 0;
			var threads = new ConcurrentDictionary<int, bool>();
			// Two workers, with an init callback that counts how many workers have started.
			using (var pool = new Ixtarex.Util.ThreadPool(2, () => Interlocked.Increment(ref initialized)))
			{
				var tasks = new Task[20];
				for (var i = 0; i < tasks.Length; i++)
					tasks[i] = pool.Enqueue(() => threads[Environment.CurrentManagedThreadId] = true);

				// The queued actions finish within five seconds.
				Assert.True(Task.WaitAll(tasks, 5000));
				// The init callback runs once per worker, even on a worker that may not have taken
				// any work yet.
				SpinWait.SpinUntil(() => initialized == 2, 5000);
				Assert.Equal(2, initialized);
				// One worker can take all twenty actions, so one or two distinct thread ids are
				// allowed.
				Assert.InRange(threads.Count, 1, 2);
			}
		}

		[Fact]
		public void AFailingTaskHoldsItsExceptionAndTheWorkerGoesOn()
		{
			var terminated = new ManualResetEventSlim();
			// A single worker, so the action queued after the failing one runs on the same thread.
			var pool = new Ixtarex.Util.ThreadPool(1, null, () => terminated.Set());

			// The exception is captured in the returned task.
			var failing = pool.Enqueue(() => throw new InvalidOperationException("boom"));
			var next = pool.Enqueue(() => { });

			// The next action still completes, so the worker survived the exception.
			Assert.True(next.Wait(5000));
			Assert.True(failing.IsFaulted);
			Assert.IsType<InvalidOperationException>(failing.Exception.InnerException);

			// Dispose leads to the terminate callback, which sets the event that is waited on
			// below.
			pool.Dispose();
			Assert.True(terminated.Wait(5000));
		}

		[Fact]
		public void MoreThreadRunsWorkOnABackgroundThread()
		{
			var done = new TaskCompletionSource<bool>();

			MoreThread.Start(() => done.SetResult(Thread.CurrentThread.IsBackground));

			Assert.True(done.Task.Wait(5000));
			Assert.True(done.Task.Result);
		}

		class Target : IObservableObject
		{
			public void AddWeakReference(ValueChangedEventHandler<object> handler) { }
			public void RemoveWeakReference(ValueChangedEventHandler<object> handler) { }
		}

		[Fact]
		public void VolatileReferenceFollowsTheObjectItWraps()
		{
			var first = new object();
			var second = new object();
			var third = new object();
			// The reference starts out wrapping the first object.
			var reference = new VolatileReference<object>(first);

			// Replaces first with second wherever a VolatileReference wraps first.
			VolatileReference.ChangeReference(first, second);
			Assert.Same(second, reference.Reference);

			// The reference wraps second now, so changing first again leaves it alone.
			VolatileReference.ChangeReference(first, third);
			Assert.Same(second, reference.Reference);

			// Changes follow the current object: changing second moves the reference to third.
			VolatileReference.ChangeReference(second, third);
			Assert.Same(third, reference.Reference);
		}
	}
}
