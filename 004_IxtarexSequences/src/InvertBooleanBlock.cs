using System;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Represents a block inverting the value of a boolean.
    /// </summary>
    [SequenceBlock("Invert Boolean", "Action")]
    class InvertBooleanBlock : ActionBlock
    {
        #region Fields

        /// <summary>
        /// inConnection and outConnection carry the run flow. parameterConnection supplies the
        /// boolean to invert, and resultConnection serves the inverted value.
        /// </summary>
        Connection inConnection;
        Connection outConnection;
        Connection resultConnection;
        Connection parameterConnection;

        #endregion

        #region Properties

        /// <summary>
        /// Returns ToString(), so Text and ToString always give the same string.
        /// </summary>
        public override string Text => ToString();

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="InvertBooleanBlock"/>.
        /// </summary>
        public InvertBooleanBlock()
        {
            inConnection = new Connection("In", this, ConnectionType.EventIn);
            outConnection = new Connection("Out", this, ConnectionType.EventOut);
            parameterConnection = new Connection("Parameter", this, ConnectionType.Data, typeof(bool));
            resultConnection = new Connection("Result", this, ConnectionType.Data, typeof(bool));
            AddConnection(inConnection);
            AddConnection(outConnection);
            AddConnection(parameterConnection);
            AddConnection(resultConnection);
        }

        #endregion

        #region Implementation of abstract class Block

        /// <summary>
        /// Inverts the value of the passed boolean.
        /// </summary>
        /// <param name="input">Connection that is calling the <see cref="Node.Run"/> method.</param>
        /// <param name="context">Context to use.</param>
        /// <param name="result"><see cref="RunResult"/> to pass to the next block.</param>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            resultConnection.Value = !parameterConnection.GetValue<bool>(context);
            result.Set(outConnection);
        }


        #endregion
    }
}
