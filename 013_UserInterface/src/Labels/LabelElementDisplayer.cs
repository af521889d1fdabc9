/*
 * Base for the objects that turn one LabelElement into drawable content and tell their owner when
 * it needs repainting. Subclasses implement Dispose(bool), which the public Dispose runs through
 * DispatchWorkItem.ExecuteImmediately. They call InvokeUpdated whenever their content changes.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Game.Components;
using Game.DataTables;
using Game.Labels;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Labels
{
    /// <summary>
    /// Base class for all label elements
    /// </summary>
    public abstract class LabelElementDisplayer : IDisposable
    {
        #region Properties

        /// <summary>
        /// Backing delegate for OnUpdated; the explicit accessors add to it and remove from it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private EventHandler _OnUpdated;
        
        /// <summary>
        /// Associated label element
        /// </summary>
        public abstract LabelElement LabelElement { [MethodImpl(MethodImplOptions.NoInlining)] get; }
        #endregion

        #region Methods

        /// <summary>
        /// Auxiliary method used to dispose unused resources
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected abstract void Dispose(bool disposing);
        
        public event EventHandler OnUpdated
        {
            [MethodImpl(MethodImplOptions.NoInlining)] add => _OnUpdated += value;
            [MethodImpl(MethodImplOptions.NoInlining)] remove => _OnUpdated -= value;
        }
        #endregion
        
        /// <summary>
        /// Dispose all unused resources
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() => DispatchWorkItem.ExecuteImmediately(this, () => Dispose(true));

        /// <summary>
        /// Does nothing when no handler is subscribed, which includes calls made inside a subclass
        /// constructor before its owner subscribes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InvokeUpdated() => _OnUpdated?.Invoke(this, EventArgs.Empty);
    }
}
