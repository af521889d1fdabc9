using System;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Represents an If Block. Chooses a certain point to jump, depending of a boolean value passed.
    /// </summary>
    [SequenceBlock("If", "Action")]
    public class IfBlock : ActionBlock
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="IfBlock"/>.
        /// </summary>
        public IfBlock()
        {
            InConnection = new Connection("In", this, ConnectionType.EventIn);
            BoolConnection = new Connection("Bool", this, ConnectionType.Data, typeof(bool));
            TrueConnection = new Connection("True", this, ConnectionType.EventOut);
            FalseConnection = new Connection("False", this, ConnectionType.EventOut);
            AddConnection(InConnection);
            AddConnection(BoolConnection);
            AddConnection(TrueConnection);
            AddConnection(FalseConnection);
        }

        #endregion

        #region Implementation of abstract class Block

        /// <summary>
        /// Asks for the bool parameter and then check if the value is either true or false and has to jump to the second or first point of connection.
        /// </summary>
        /// <param name="input">Connection that is calling the <see cref="Node.Run"/> method.</param>
        /// <param name="context">Context to use.</param>
        /// <param name="result"><see cref="RunResult"/> to pass to the next block.</param>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            result.Set(BoolConnection.GetValue<bool>(context) ? TrueConnection : FalseConnection);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the InConnection
        /// </summary>
        public Connection InConnection { get; set; }

        /// <summary>
        /// Gets or sets the BoolConnection
        /// </summary>
        public Connection BoolConnection { get; set; }

        /// <summary>
        /// Gets or sets the TrueConnection
        /// </summary>
        public Connection TrueConnection { get; set; }

        /// <summary>
        /// Gets or sets the FalseConnection
        /// </summary>
        public Connection FalseConnection { get; set; }

        #endregion
    }
}
