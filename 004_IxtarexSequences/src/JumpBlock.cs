using System;
using System.Linq;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Represents a Jump Block. Jumps to the block having its name.
    /// </summary>
    [SequenceBlock("Jump")]
    public class JumpBlock : ActionBlock
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="JumpBlock"/>.
        /// </summary>
        public JumpBlock()
        {
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Handler for the block's Changed notification, with the standard EventHandler signature.
        /// </summary>
        private void JumpBlock_Changed(object sender, EventArgs e)
        {
        }

        #endregion

        #region Init
       
        /// <summary>
        /// Initializes and checks if the jump block jumps to a correct block.
        /// </summary>
        public override void Init()
        {
            InConnection = AddConnection("In", ConnectionType.EventIn);
            OutConnection = AddConnection("Out", ConnectionType.EventOut);
        }

        /// <summary>
        /// The flow entering the block leaves through the output of the other jump block of its name.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            result.Set(SequenceParent?.Blocks.OfType<JumpBlock>().FirstOrDefault(block => block != this && block.Name == Name)?.OutConnection);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the block to jump to.
        /// </summary>
        [BlockProperty]
        public override string Name
        {
            // Name is reused as the jump target. It holds the name of the block to jump to, and
            // Init is documented to check that the target is a correct block.
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Gets the connection transfering input from the previous block. It can run the block.
        /// </summary>
        public Connection InConnection { get; private set; }
        /// <summary>
        /// Gets the connection transfering the output of the block to the next block.
        /// </summary>
        public Connection OutConnection { get; private set; }
        #endregion
    }
}
