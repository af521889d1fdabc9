using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
    public static class WorldExtension
    {
        /// <summary>
        /// Fire-and-forget: async void returns nothing to await, so callers cannot see when the
        /// task finishes or whether it failed.
        /// </summary>
        public static async void RunOnWorld(this Task asyncTask, World world)
        {
            await asyncTask;
        }

        /// <summary>
        /// A token cancelled when the given one is, or when the task is cancelled or fails (its
        /// completion cancels nothing).
        /// </summary>
        public static CancellationToken CancelToken(this Task task, CancellationToken cancellationToken)
        {
            var source = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            task.ContinueWith(it => source.Cancel(), CancellationToken.None, TaskContinuationOptions.NotOnRanToCompletion, TaskScheduler.Default);
            return source.Token;
        }

        /// <summary>
        /// A reader's guard: waits until no writer holds the semaphore, without holding it, so
        /// readers don't block each other (nested reads included).
        /// </summary>
        public static IDisposable WaitReadOnlyGuard(this SemaphoreSlim semaphore)
        {
            semaphore.Wait();
            semaphore.Release();
            return ReadGuard.Instance;
        }

        /// <summary>
        /// A reader's guard that does not wait: reading goes on while a writer holds the
        /// semaphore.
        /// </summary>
        public static IDisposable ReadOnlyGuard(this SemaphoreSlim semaphore)
        {
            return ReadGuard.Instance;
        }

        /// <summary>
        /// The name of a global layer index (LayerInfo).
        /// </summary>
        public static string ToEnumName(this int layer)
        {
            return LayerInfo.NameOf(layer);
        }

        extension(World.RenderLayer)
        {
            /// <summary>
            /// The render layer of a name (any case) or a number.
            /// </summary>
            public static World.RenderLayer ParseValue(string value)
            {
                return Enum.Parse<World.RenderLayer>(value, true);
            }
        }

        private sealed class ReadGuard : IDisposable
        {
            public static readonly ReadGuard Instance = new ReadGuard();

            public void Dispose()
            {
            }
        }
    }
}
