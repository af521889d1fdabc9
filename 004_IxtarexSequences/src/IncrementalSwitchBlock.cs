using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Logs;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Represents a block that only runs its next block the first time it is run, and after that
    /// it runs the "incremental switch block".
    /// </summary>
    [SequenceBlock("Incremental switch", "Action")]
    public class IncrementalSwitchBlock : ActionBlock
    {
        // Property parameters
        int count;

        // Connections
        Connection inConnection;
        /// <summary>
        /// Outputs are held as an enumerable rather than as fixed fields, so the type does not fix
        /// how many there are. currentCount starts at 0 and, being a field, keeps the block's
        /// progress from one Run to the next.
        /// </summary>
        IEnumerable<Connection> outConnections;

        // Private variables
        int currentCount = 0;

        #region Private methods

        /// <summary>
        /// Handler with the standard EventHandler signature, used for the block's Changed
        /// notifications.
        /// </summary>
        private void IncrementalSwitchBlock_Changed(object sender, EventArgs e)
        {
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="IncrementalSwitchBlock"/>.
        /// </summary>
        public IncrementalSwitchBlock()
        {
        }

        #endregion

        #region Protected virtual methods

        /// <summary>
        /// Called when the value of <see cref="Count"/> has changed.
        /// </summary>
        protected virtual void OnCountChanged()
        {
            // One output a count, Out1 to OutN.
            outConnections = AddOutputs(Enumerable.Range(1, count).Select(index => "Out" + index));
            CountChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Init

        /// <summary>
        /// Initializes the block with the in connection.
        /// </summary>
        public override void Init()
        {
            inConnection = AddConnection("In", ConnectionType.EventIn);
            OnCountChanged();
        }

        /// <summary>
        /// Initializes the block.
        /// </summary>
        /// <param name="context">Context to use.</param>
        public override void Init(IScriptContext context)
        {
            currentCount = 0;
        }

        #endregion

        #region Run

        /// <summary>
        /// Runs the block.
        /// </summary>
        /// <param name="input">Connection that is calling the <see cref="Node.Run"/> method.</param>
        /// <param name="context">Context to use.</param>
        /// <param name="result"><see cref="RunResult"/> to pass to the next block.</param>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Each run goes on through the next output; once at the last, it stays there.
            var outputs = outConnections.ToList();
            result.Set(outputs.Count == 0 ? null : outputs[Math.Min(currentCount++, outputs.Count - 1)]);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the number of incremental steps.
        /// </summary>
        [BlockProperty]
        public int Count
        {
            // Setter for the number of incremental steps. Changes are reported through
            // OnCountChanged and the CountChanged event.
            set
            {
                count = value;
                OnCountChanged();
            }
        }

        /// <summary>
        /// Raised when the value of <see cref="Count"/> has changed.
        /// </summary>
        public event EventHandler<EventArgs> CountChanged;

        #endregion
    }
}
