using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.Collections.Generic;

namespace Ixtarex.Sequences
{
  /// <summary>
  ///   A simple block. It defines the base block for the other blocks (which define mostly entry points).
  /// </summary>
  public class SimpleBlock : ActionBlock
  {
    /// <summary>
    /// Object the block's members are called on. The one-argument constructor takes no instance.
    /// </summary>
    private object instance;
    /// <summary>
    /// Reflection data describing the class behind this block.
    /// </summary>
    private SimpleBlockDefinition definition;

    /// <summary>
    /// Output used when the entry point returns no value.
    /// </summary>
    private Connection voidConnection;
    /// <summary>
    /// Outputs keyed by name, one per entry in the definition's output names.
    /// </summary>
    private Dictionary<string, Connection> stringConnections;
    /// <summary>
    /// Outputs keyed by integer, so an enum result is matched on its underlying value rather than
    /// its name.
    /// </summary>
    private Dictionary<int, Connection> enumConnections;

    /// <summary>
    ///   Initializes a new <see cref="SimpleBlock"/> instance.
    /// </summary>
    /// <param name="name">The name.</param>
    public SimpleBlock(String name)
    {
    }

    /// <summary>
    ///   Initializes a new <see cref="SimpleBlock"/> instance.
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="instance">The instance.</param>
    public SimpleBlock(String name, object instance)
    {
    }

    /// <summary>
    ///   Creates the connections.
    /// </summary>
    private void CreateConnections()
    {
    }

    /// <summary>
    ///   Runs this block with the current context and input connection.
    /// </summary>
    /// <param name="input">The input connection.</param>
    /// <param name="context">The context.</param>
    /// <param name="result">The result.</param>
    public override void Run(Connection input, IScriptContext context, RunResult result)
    {
		
    }

    #region Class parameters, outputs and entry point

    /// <summary>
    ///   Sets the parameters.
    /// </summary>
    /// <param name="context">The context.</param>
    private void SetParameters(IScriptContext context)
    {
    }

    /// <summary>
    ///   Sets the results.
    /// </summary>
    /// <param name="context">The context.</param>
    private void SetResults(IScriptContext context)
    {
    }

    #endregion //Class parameters, outputs and entry point

    #region Method entry

    /// <summary>
    ///   Invokes the entry point.
    /// </summary>
    /// <param name="entryPointName">Name of the entry point.</param>
    /// <param name="context">The context.</param>
    /// <param name="result">The result.</param>
    private void InvokeEntrypoint(String entryPointName, IScriptContext context, RunResult result)
    {
    }

    #endregion //Method entry

    /// <summary>
    ///   Gets the class type.
    /// </summary>
    public Type ClassType { get; }
  }
}
