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
        InConnection = new Connection("In", this, ConnectionType.EventIn);
        OutConnection = new Connection("Out", this, ConnectionType.EventOut);
        VariableConnection = new Connection("Variable", this, ConnectionType.Data, typeof(string));
        ValueConnection = new Connection("Value", this, ConnectionType.Data, typeof(object));
        AddConnection(InConnection);
        AddConnection(OutConnection);
        AddConnection(VariableConnection);
        AddConnection(ValueConnection);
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
        // The variable is declared in the sequence scope when it has not been yet.
        context.SetValue(VariableConnection.GetValue<string>(context), ValueConnection.GetValue<object>(context));
        result.Set(OutConnection);
    }
  }
}
