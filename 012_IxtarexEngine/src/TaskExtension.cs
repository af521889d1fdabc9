using System;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Provides some methods to allow waiting on a task to finish, but during the wait, executes jobs in the worker and loader threads.
    /// </summary>
    public static class TaskExtension
    {
        /// <summary>
        /// Waits for the task to finish, but doesn't block the main thread.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="options">The options.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WaitAndWork(this Task task, WaitAndWorkOptions options = WaitAndWorkOptions.Default)
        {
            // Manual-reset event: every wake-up is cleared right after the wait, so each pass
            // through the loop blocks again until the next job or completion.
            var signal = new ManuelParentSlim();

            // Sets the event to wake the waiting loop; the loop itself resets it after waking,
            // so the next wait blocks until another job is queued or the task completes.
            var setSignal = new Action(() =>
            {
                signal.Set();
            });

            GameSynchronizationContext workerContext = null;
            // Each option flag subscribes the same handler to one context; the matching
            // unsubscribes after the loop use the same stored context.
            if ((WaitAndWorkOptions.Work & options) != 0)
            {
                workerContext = GameSynchronizationContext.WorkerContext;
                workerContext.SynchronizationInserted += setSignal;
            }

            GameSynchronizationContext loaderContext = null;
            if ((WaitAndWorkOptions.Load & options) != 0)
            {
                loaderContext = GameSynchronizationContext.LoaderContext;
                loaderContext.SynchronizationInserted += setSignal;
            }

            GameSynchronizationContext renderContext = null;
            if ((WaitAndWorkOptions.Render & options) != 0)
            {
                renderContext = GameSynchronizationContext.RenderContext;
                renderContext.SynchronizationInserted += setSignal;
            }

            // Completion sets the event without resetting it, so the loop always wakes once the
            // task is done.
            task.ContinueWith((t) => {
                signal.Set();
            });

            // Exits only when the task has completed; each pass yields, then sleeps until a
            // subscribed context queues a job.
            while (!task.IsCompleted)
            {
                System.Threading.Thread.Yield();
                signal.Wait();
                signal.Reset();
            }
            try
            {
                task.WaitAndPropagateException();
            }
            finally
            {
                if (workerContext != null)
                    workerContext.SynchronizationInserted -= setSignal;

                if (loaderContext != null)
                    loaderContext.SynchronizationInserted -= setSignal;

                if (renderContext != null)
                    renderContext.SynchronizationInserted -= setSignal;
            }
        }

        /// <summary>
        /// Waits for a task, but only a loading task
        /// </summary>
        /// <param name="task">The task.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WaitLoading(this Task task)
        {
            // Only jobs queued on the loader context wake this wait.
            task.WaitAndWork(WaitAndWorkOptions.Load);
        }

        /// <summary>
        /// The task's result, handed on the given milliseconds after the task ends.
        /// </summary>
        public static async Task<T> DelayResult<T>(this Task<T> task, int milliseconds)
        {
            T result = await task;
            await Task.Delay(milliseconds);
            return result;
        }

        /// <summary>
        /// Waits for the task and rethrows its first exception as itself, not wrapped in an
        /// AggregateException.
        /// </summary>
        /// <param name="task">The task.</param>
        public static void WaitAndPropagateException(this Task task)
        {
            try
            {
                task.Wait();
            }
            catch (AggregateException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
