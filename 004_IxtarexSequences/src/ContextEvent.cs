using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Type of event that can be fired when
    /// some instance has a context event.
    /// </summary>
    /// <param name="sender">The instance that fires the event.</param>
    /// <param name="e">Contains the script context of the instance that fires the event.</param>
    public delegate void ContextEventHandler(object sender, ContextEventArg e);
    

    /// <summary>
    /// Contains data about a context event
    /// </summary>
    public class ContextEventArg : EventArgs
    {
        /// <summary>
        /// Creates a new instance of
        /// context event data.
        /// </summary>
        /// <param name="context">The script context.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ContextEventArg(IScriptContext context)
        {
            // The context is stored as given and may be null. Handlers receive the same instance
            // the sender passed in.
            Context = context;
        }

        /// <summary>
        /// Gets the script context related
        /// to a context event.
        /// </summary>
        public IScriptContext Context { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
