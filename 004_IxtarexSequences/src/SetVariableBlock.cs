using Ixtarex.Util;
using System;

namespace Ixtarex.Sequences
{
  /// <summary>
  ///   Set a block variable.
  /// </summary>
  [SequenceBlock("Set variable", "Action")]
  public class SetVariableBlock : ActionBlock
  {
    /// <summary>
    ///   The `in` connection.
    /// </summary>
    public Connection InConnection { get; private set; }

    /// <summary>
    ///   The `out` connection.
    /// </summary>
    public Connection OutConnection { get; private set; }

    /// <summary>
    ///   The `value` connection.
    /// </summary>
    public Connection ValueConnection { get; private set; }

    /// <summary>
    ///   The `variable` connection.
    /// </summary>
    public Connection VariableConnection { get; private set; }

    /// <summary>Initializes a new instance of the <see cref="SetVariableBlock"/> class.
    /// </summary>
    public SetVariableBlock()
    {
    }

    /// <summary>
    ///   Initializes this object instance.
    /// </summary>
    public override void Init()
    {
    }

    /// <summary>
    ///   Initiialize the <see cref="SimpleBlock"/> values and properties using the local scope in the given context.
    /// </summary>
    public override void Init(IScriptContext context)
    {
    }

    /// <summary>
    ///   Executes the block.
    /// </summary>
    /// <param name="input">The input connection.</param>
    /// <param name="context">The sequences context.</param>
    /// <param name="result">Set the result of the block.</param>
    public override void Run(Connection input, IScriptContext context, RunResult result)
    {
		
    }
  }
}
