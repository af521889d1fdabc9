using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// A breakpoint set on a block of the sequence.
    /// </summary>
    public class Breakpoint
    {
        /// <summary>
        /// A new breakpoint starts disabled, with a null Condition, until these are assigned.
        /// </summary>
        private bool enabled;
        private string condition;
        private EventHandler changed;

        /// <summary>
        /// Creates a new breakpoint for the given block.
        /// </summary>
        /// <param name="blockId">The id of the block.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Breakpoint(string blockId)
        {
            // BlockId is fixed for the breakpoint's lifetime. The debug context uses it to keep
            // one breakpoint per block.
            BlockId = blockId;
        }

        /// <summary>
        /// Fires the Changed event
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void OnChanged()
        {
            // Handlers run synchronously on the thread that changed the property.
            if (changed != null)
            {
                changed(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets the id of the block the breakpoint is set on.
        /// </summary>
        public string BlockId { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

        /// <summary>
        /// Indicates if the breakpoint is enabled.
        /// </summary>
        public bool Enabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return enabled; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Changed is raised only on a real change. Assigning the current value is silent.
                if (enabled != value)
                {
                    enabled = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// The condition of the breakpoint.
        /// </summary>
        public string Condition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return condition; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Strings are compared by value, so an equal string is silent, while switching
                // between null and empty raises Changed.
                if (condition != value)
                {
                    condition = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Event fired when the breakpoint changes.
        /// </summary>
        public event EventHandler Changed
        {
            [MethodImpl(MethodImplOptions.NoInlining)] add { this.changed += value; }
            [MethodImpl(MethodImplOptions.NoInlining)] remove { this.changed -= value; }
        }
    }
}
