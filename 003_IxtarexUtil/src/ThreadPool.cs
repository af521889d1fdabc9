using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Util
{
    /// <summary>
    /// Each worker runs queued tasks with RunSynchronously on its own thread, so a queued task must
    /// not already be started.
    /// </summary>
    public class ThreadPool : IDisposable
    {
        private BlockingCollection<Task> workQueue;

        /// <summary>
        /// How long an idle worker blocks on the empty queue before it checks cancellation again.
        /// </summary>
        private const int IdleWait = 100;
        private CancellationTokenSource cancellation;

        public ThreadPool()
        {
            this.cancellation = new CancellationTokenSource();

            this.workQueue = new BlockingCollection<Task>();
        }

        public ThreadPool(int count, Action initialization, Action termination)
        {
            this.cancellation = new CancellationTokenSource();

            this.workQueue = new BlockingCollection<Task>();

            this.Start(count, initialization, termination);
        }

        public ThreadPool(int count, Action initialization = null)
        {
            this.cancellation = new CancellationTokenSource();

            this.workQueue = new BlockingCollection<Task>();

            this.Start(count, initialization);
        }

        /// <summary>
        /// A task already running finishes first; workers leave their loops on the next check.
        /// </summary>
        public void Dispose()
        {
            this.cancellation.Cancel();
            this.workQueue.CompleteAdding();
        }

        /// <summary>
        /// Initialization and termination run once per worker, not once per pool. Each worker
        /// has a thread of its own, so the pool's waiting workers never hold the threads that
        /// other tasks of the process run on.
        /// </summary>
        public void Start(int count, Action initialization = null, Action termination = null)
        {
            Enumerable.Range(0, count).ToList().ForEach(x => Task.Factory.StartNew(new Action(() => 
            {
                try
                {
                    if (initialization != null)
                        initialization();
    
                    // An idle worker waits up to IdleWait milliseconds for a task, then checks
                    // cancellation again.
                    while (this.cancellation.IsCancellationRequested == false)
                    {
                        Task task;
                        this.workQueue.TryTake(out task, IdleWait);
                        if (task != null)
                        {
                            // A failing task body is stored on the task, not thrown here; any
                            // exception that does reach the catch ends this worker for good.
                            task.RunSynchronously();
                        }
                    }
                }
                catch (Exception e)
                {
                    Logging.LogException(LOG_CHANNEL.COMMON, e);
                }
                finally
                {
                    // Runs even when initialization threw.
                    if (termination != null)
                        termination();
                }

            }), TaskCreationOptions.LongRunning).ConfigureAwait(false));
        }

        /// <summary>
        /// Queues the action for the next free worker; the returned task completes when it has run,
        /// and holds its exception if it threw.
        /// </summary>
        public Task Enqueue(Action action)
        {
            var task = new Task(action);
            this.workQueue.Add(task);
            return task;
        }

        private void Worker()
        {
            try
            {
                while (this.cancellation.IsCancellationRequested == false)
                {
                    Task task;
                    this.workQueue.TryTake(out task, IdleWait);
                    if (task != null)
                    {
                        task.RunSynchronously();
                    }
                }
            }
            catch (Exception e)
            {
                Logging.LogException(LOG_CHANNEL.COMMON, e);
            }
        }
    }
}
