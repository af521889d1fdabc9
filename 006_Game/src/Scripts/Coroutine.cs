using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game.Scripts
{
    /// <summary>
    /// Coroutines Component allows to start a coroutine and keep track of it - by awaiting its task or knowing its state - and cancel it. 
    /// </summary>
    [Component("Scripts/Coroutine", true), TemplateIgnore(true)]
    public class Coroutine : Component
    {
        private readonly IEnumerator enumerator;

        // the enumerators being run: the coroutine's own, and above it any it yielded
        private readonly Stack<IEnumerator> running = new Stack<IEnumerator>();

        /// <summary>
        /// Callers can await this to learn when the coroutine ends; its result comes from
        /// taskCompletionSource.
        /// </summary>
        public Task<bool> Task
        {
            get { return this.taskCompletionSource.Task; }
        }

        private TaskCompletionSource<bool> taskCompletionSource = new TaskCompletionSource<bool>();

        private Action finalize = null;

        public bool IsCanceled { get; private set; }

        /// <summary>
        /// Without a finalize action, the field stays null.
        /// </summary>
        public Coroutine(IEnumerator enumerator)
        {
            this.enumerator = enumerator;
        }

        public Coroutine(IEnumerator enumerator, Action finalize)
        {
            this.enumerator = enumerator;
            this.finalize = finalize;
        }

        public override void OnStart()
        {
            if (this.running.Count == 0 && !this.taskCompletionSource.Task.IsCompleted)
                this.running.Push(this.enumerator);
        }

        /// <summary>
        /// Runs the coroutine one step a frame. A step that yields another enumerator runs that one
        /// to its end first; when the coroutine's own enumerator ends, the finalize action runs and
        /// the task completes with true.
        /// </summary>
        public override void OnUpdate()
        {
            if (this.IsCanceled || this.taskCompletionSource.Task.IsCompleted || this.running.Count == 0)
                return;

            IEnumerator current = this.running.Peek();
            bool stepped;
            try
            {
                stepped = current.MoveNext();
            }
            catch (Exception exception)
            {
                this.running.Clear();
                this.taskCompletionSource.TrySetException(exception);
                return;
            }

            if (!stepped)
            {
                this.running.Pop();
                if (this.running.Count == 0)
                    this.End(true, true);
            }
            else if (current.Current is IEnumerator nested)
            {
                this.running.Push(nested);
            }
        }

        /// <summary>
        /// A coroutine whose component stops is cancelled.
        /// </summary>
        public override void OnStop()
        {
            this.Cancel();
        }

        /// <summary>
        /// Stops the coroutine where it is; its task completes with false. A plain Cancel() passes
        /// finalize as false, so the finalize action runs only when asked. A coroutine that has
        /// ended is not cancelled.
        /// </summary>
        public void Cancel(bool finalize=false)
        {
            if (this.taskCompletionSource.Task.IsCompleted)
                return;

            this.IsCanceled = true;
            this.running.Clear();
            this.End(finalize, false);
        }

        /// <summary>
        /// Runs the routine one step a frame on the world's root.
        /// </summary>
        public static Coroutine Run(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            GameApplication.Instance.World.Root.AddComponent(coroutine);
            return coroutine;
        }

        private void End(bool runFinalize, bool result)
        {
            if (runFinalize)
                this.finalize?.Invoke();
            this.taskCompletionSource.TrySetResult(result);
        }
    }
}
