using Ixtarex.Logs;
using System;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Represents a For Block. Takes an int and loops until it resets.
    /// </summary>
    [SequenceBlock("Loop", "Action")]
    class LoopBlock : ActionBlock
    {
        #region Fields

        /// <summary>
        /// inConnection and outConnection carry the run flow, while loopConnection and
        /// indexConnection are the extra connections this block adds for the loop. Run's doc says
        /// the loop is driven through EventTriggered rather than inline.
        /// </summary>
        Connection inConnection;
        Connection outConnection;
        Connection loopConnection;
        Connection indexConnection;

        /// <summary>
        /// The int the block takes, per the class doc. It is kept as a SequenceProperty&lt;int&gt;
        /// rather than as a plain int field.
        /// </summary>
        SequenceProperty<int> numberOfLoops;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="LoopBlock"/>.
        /// </summary>
        public LoopBlock()
        {
            inConnection = new Connection("In", this, ConnectionType.EventIn);
            outConnection = new Connection("Out", this, ConnectionType.EventOut);
            loopConnection = new Connection("Loop", this, ConnectionType.EventOut);
            indexConnection = new Connection("Index", this, ConnectionType.Data, typeof(int));
            numberOfLoops = new SequenceProperty<int> { Name = "NumberOfLoops" };
            AddConnection(inConnection);
            AddConnection(outConnection);
            AddConnection(loopConnection);
            AddConnection(indexConnection);
        }

        #endregion

        #region Implementation of abstract class ActionBlock       

        /// <summary>
        /// Initializes the block with the context.
        /// </summary>
        /// <param name="context">Context to use.</param>
        public override void Init(IScriptContext context)
        {
            // Each turn runs as a flow of its own, which the context starts.
            EventTriggered -= context.scriptContext_EventTriggered;
            EventTriggered += context.scriptContext_EventTriggered;
        }

        /// <summary>
        /// Executes the loop through an event triggered method.
        /// </summary>
        /// <param name="input">Connection that is calling the <see cref="Node.Run"/> method.</param>
        /// <param name="context">Context to use.</param>
        /// <param name="result"><see cref="RunResult"/> to pass to the next block.</param>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // One event a turn, carrying the turn's index; then the flow goes on after the loop.
            var count = numberOfLoops.Value;
            for (var index = 0; index < count; index++)
                EventTriggered?.Invoke(this, new EventTriggeredEventArgs(loopConnection, null, new System.Collections.Generic.Dictionary<Connection, object> { { indexConnection, index } }));
            result.Set(outConnection);
        }

        #endregion



        #region Events

        /// <summary>
        /// Raised when the block triggers an event.
        /// </summary>
        public event EventTriggeredEventHandler EventTriggered;

        #endregion
    }
}
