using System;
using Ixtarex.Logs;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Block normalizing a Vector3.
    /// </summary>
    [SequenceBlock("Normalize Vector3", "Action/Vector3 Operations")]
    class NormalizeVector3Block : ActionBlock
    {
        #region Fields

        /// <summary>
        /// inConnection and outConnection carry the run flow. parameterConnection supplies the
        /// Vector3, and resultConnection serves the normalized value.
        /// </summary>
        Connection inConnection;
        Connection outConnection;
        Connection parameterConnection;
        Connection resultConnection;

        #endregion

        #region Properties

        public override string Text => ToString();

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of <see cref="NormalizeVector3Block"/>.
        /// </summary>
        public NormalizeVector3Block()
        {
        }

        #endregion

        #region Implementation of abstract class Block

        /// <summary>
        /// input is the connection that called Node.Run, and result is the RunResult passed to the
        /// next block.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
        }

        #endregion
    }
}
