/*
 * Normalizes a Vector3: when flow enters through In, the block reads the vector on Parameter,
 * stores its normalized form on Result, then passes the flow on through Out.
 */
using System;
using Ixtarex.Engine;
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
            // Each connection is kept in its field and registered with the block in one step, so
            // the connections Run uses are the ones the block exposes.
            AddConnection(inConnection = new Connection("In", this, ConnectionType.EventIn));
            AddConnection(outConnection = new Connection("Out", this, ConnectionType.EventOut));
            AddConnection(parameterConnection = new Connection("Parameter", this, ConnectionType.Data, typeof(Vector3)));
            AddConnection(resultConnection = new Connection("Result", this, ConnectionType.Data, typeof(Vector3)));
        }

        #endregion

        #region Implementation of abstract class Block

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // Parameter is read anew at each run, so blocks linked to Result get the normalized
            // current input.
            resultConnection.Value = Vector3.Normalize(parameterConnection.GetValue<Vector3>(context));
            result.Set(outConnection);
        }

        #endregion
    }
}
