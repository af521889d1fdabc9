using System;
using Ixtarex.Sequences;
using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Utility component to execute things with some delay.
    /// </summary>
    [Component("Scripts/DelayedAction", isSingleton: true)]
    public class DelayedAction : DelayedComponent
    {
        /// <summary>
        /// Holds Init's optional third argument, which is false unless given.
        /// </summary>
        private bool actionOnDestroy;

        [System.ComponentModel.Browsable(true)]
        public string ActionMethodFullName { get; }

        /// <summary>
        /// Only this class and subclasses assign the action; anyone may read and invoke it.
        /// </summary>
        public Action Action { get; protected set; }

        // whether the action has run
        private bool done;

        /// <summary>
        /// A delayed action asked to run on destroy runs then, if its delay has not yet run out.
        /// </summary>
        protected override void OnDestroy()
        {
            if (this.actionOnDestroy && !this.done)
                this.Run();
        }

        /// <param name="delay">Delay</param>
        /// <param name="action">Action to execute</param>
        public void Init(Time delay, Action action, bool actionOnDestroy = false)
        {
            this.Action = action;
            this.actionOnDestroy = actionOnDestroy;
            this.done = false;
            this.Init(delay);
        }

        protected override void OnDelayEnded()
        {
            this.Run();
        }

        private void Run()
        {
            this.done = true;
            this.Action?.Invoke();
            this.OnEnded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raised when the action has run.
        /// </summary>
        public event EventHandler OnEnded;
    }
}
