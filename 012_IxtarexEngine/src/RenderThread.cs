/*
 * Runs a dedicated "RenderThread" that repeatedly processes a GameSynchronizationContext's queued
 * callbacks and renders and swaps every view. The constructor starts the worker at once, and Stop
 * and Start can then pause and resume it around surface recreation. Stop first drains the
 * context's queue, then cancels the worker and joins it. Dispose stops the worker, drops the event
 * handlers, queues one more Update and destroys each camera view's render targets.
 */
using System;
using System.Threading;
using System.Linq;
using Ixtarex.Templates;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Class RenderThread.
    /// </summary>
    internal class RenderThread: IDisposable
    {
        /// <summary>
        /// Callbacks posted here from other threads are run by the worker's Update calls.
        /// </summary>
        GameSynchronizationContext context;
        /// <summary>
        /// Gets the context.
        /// </summary>
        /// <value>The context.</value>
        public GameSynchronizationContext Context
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.context = value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.context;
            }
        }

        CancellationTokenSource cancellation;
        Thread thread;

        /// <summary>
        /// Initializes a new instance of the <see cref="RenderThread"/> class.
        /// </summary>
        /// <param name="renderContext">The render context.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RenderThread(GameSynchronizationContext renderContext)
        {
            this.Context = renderContext;
            // Posted rather than done directly, so the handlers are attached only when an Update
            // runs this callback.
            this.Context.Post((x) => {
                GameApplication.Instance.AppWillCreateSurface += GameApplication_AppWillCreateSurface;
                GameApplication.Instance.AppSurfaceCreated += GameApplication_AppSurfaceCreated;
            }, null);

            this.Start();
        }
        #region Start stop
        /// <summary>
        /// Starts this thread
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Start()
        {
            // A non-null cancellation source means a worker is running, so a second Start throws.
            if (this.cancellation != null)
                throw new NotSupportedException();

            this.cancellation = new CancellationTokenSource();
            this.thread = new Thread(() => this.Worker(cancellation.Token));
            this.thread.Name = "RenderThread";
            this.thread.Start();
        }

        /// <summary>
        /// Gets a value indicating whether this instance is alive.
        /// </summary>
        /// <value><c>true</c> if this instance is alive; otherwise, <c>false</c>.</value>
        public bool IsAlive
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Drains the tasks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DrainTasks()
        {
            // The caller blocks until Update runs the posted callback and sets this event.
            var signal = new ManuelParentSlim();

            this.Context.Post((x) => signal.Set(), null);

            signal.Wait();
        }

        /// <summary>
        /// Stops this instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Stop()
        {
            if (this.cancellation == null)
                throw new NotSupportedException();

            // Draining comes before cancelling so already-posted work still runs. Join then waits
            // for the worker's last Update. Clearing the source lets Start run again.
            this.DrainTasks();
            this.cancellation.Cancel();
            this.thread.Join();
            this.cancellation = null;
        }
        #endregion setup

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GameApplication_AppWillCreateSurface()
        {
            // Rendering pauses while the surface is being recreated. AppSurfaceCreated restarts
            // it.
            this.Stop();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GameApplication_AppSurfaceCreated()
        {
            this.Start();
        }

        /// <summary>
        /// Realease the resources allocated in this object
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this.Stop();

            GameApplication.Instance.AppWillCreateSurface -= GameApplication_AppWillCreateSurface;
            GameApplication.Instance.AppSurfaceCreated -= GameApplication_AppSurfaceCreated;

            // The worker has already stopped here, so this Update waits for whatever processes the
            // context next.
            this.Context.Post((x) => {
                this.context.Update();
            }, null);

            // All is used as a loop here. The lambda always returns true, so every camera is
            // visited.
            CameraComponent.All.All((c) => {
                c.view.ViewTarget.Destroy();
                c.view.DeferredViewTarget.Destroy();

                return true;
            });
        }

        /// <summary>
        /// Workers the specified ct.
        /// </summary>
        /// <param name="ct">The ct.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Worker(CancellationToken ct)
        {
            //make working context current
            GameSynchronizationContext.RenderContext = this.Context;

            // Update runs both before and after the render and swap, so callbacks posted during a
            // frame are not held until the next pass.
            while (!ct.IsCancellationRequested)
            {
                this.Context.Update();
                MainView.RenderInternal(false, false);
                GameView.SwapAllView();
                this.Context.Update();
                Thread.Yield();
            }

            // One last Update after cancellation runs callbacks queued during the final pass.
            this.Context.Update();
        }
    }
}
