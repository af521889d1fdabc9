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

        /// <summary>
        /// Callers can await this to learn when the coroutine ends; its result comes from
        /// taskCompletionSource.
        /// </summary>
        public Task<bool> Task
        {
            get { return this.taskCompletionSource.Task; }
        }

        private TaskCompletionSource<bool> taskCompletionSource;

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
        }

        public override void OnUpdate()
        {
        }

        public override void OnStop()
        {
        }

        /// <summary>
        /// A plain Cancel() passes finalize as false.
        /// </summary>
        public void Cancel(bool finalize=false)
        {
        }
    }
}
