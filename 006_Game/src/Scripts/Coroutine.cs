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

        /// <summary>
        /// The steps of a coroutine made for a target: coroutines and actions, in the order
        /// appended.
        /// </summary>
        private readonly List<(IEnumerator Routine, ParallelCoroutinesCompletion Completion, Action Action)> steps = new List<(IEnumerator, ParallelCoroutinesCompletion, Action)>();

        private readonly Component target;

        /// <summary>
        /// A coroutine that runs the steps appended to it (AppendCoroutine, AppendAction) for the
        /// target, and stops when the target's object is gone.
        /// </summary>
        public Coroutine(Component target)
        {
            this.target = target;
            this.enumerator = this.RunSteps();
        }

        public void AppendCoroutine(IEnumerator routine, ParallelCoroutinesCompletion completion)
        {
            this.steps.Add((routine, completion, null));
        }

        public void AppendAction(Action action)
        {
            this.steps.Add((null, ParallelCoroutinesCompletion.Break, action));
        }

        /// <summary>
        /// Starts the coroutine on an update list instead of an object: it steps each time the list
        /// runs, and leaves the list when it ends or when the owner's or the target's object is gone.
        /// </summary>
        public void PlaceCoroutineObject(Component owner, List<Action> updates)
        {
            this.OnStart();
            Action step = null;
            step = () =>
            {
                if (this.Task.IsCompleted || IsGone(owner) || IsGone(this.target))
                {
                    updates.Remove(step);
                    this.Cancel();
                }
                else
                {
                    this.OnUpdate();
                }
            };
            updates.Add(step);
        }

        private static bool IsGone(Component component)
        {
            return component != null && (component.GameObject == null || component.GameObject.Destroyed);
        }

        /// <summary>
        /// Runs the appended steps: a coroutine appended with Continue runs beside the next steps; one
        /// appended with Break is waited for, and stops those beside it when it ends.
        /// </summary>
        private IEnumerator RunSteps()
        {
            var beside = new List<IEnumerator>();
            for (int i = 0; i < this.steps.Count; i++)
            {
                var step = this.steps[i];
                if (step.Action != null)
                {
                    step.Action();
                }
                else if (step.Completion == ParallelCoroutinesCompletion.Continue)
                {
                    beside.Add(step.Routine);
                }
                else
                {
                    while (step.Routine.MoveNext())
                    {
                        beside.RemoveAll(routine => !routine.MoveNext());
                        yield return null;
                    }
                    beside.Clear();
                }
            }
            while (beside.Count > 0)
            {
                beside.RemoveAll(routine => !routine.MoveNext());
                yield return null;
            }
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

            // A step that stopped the coroutine (its object destroyed) has left nothing to run.
            if (this.IsCanceled)
                return;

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
        /// A step that waits the seconds out, a frame at a time, when the coroutine yields it.
        /// </summary>
        public IEnumerator WaitForSeconds(float seconds)
        {
            for (float waited = 0; waited < seconds; waited += Time.DeltaTime.GameObjectEquivalent(this.GameObject))
                yield return null;
        }

        /// <summary>
        /// Yielded, the coroutine goes on at the next frame's update.
        /// </summary>
        public object WaitForFixedUpdate()
        {
            return null;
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
