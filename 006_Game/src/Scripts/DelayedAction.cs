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

        protected override void OnDestroy()
        {
        }

        /// <param name="delay">Delay</param>
        /// <param name="action">Action to execute</param>
        public void Init(Time delay, Action action, bool actionOnDestroy = false)
        {
        }

        protected override void OnDelayEnded()
        {
        }
    }
}
