using Ixtarex.Util;
using System;
using System.Collections.Generic;

namespace Ixtarex.Sequences
{
  /// <summary>
  /// Listed as "Switch" in the "Action" category.
  /// </summary>
  [SequenceBlock("Switch", "Action")]
  public class SwitchBlock : ActionBlock
  {
    /// <summary>
    /// Each string names one output. The order of the list is the order of the output connections.
    /// </summary>
    [BlockProperty]
    public System.Collections.Generic.List<string> Outputs
    {
      get { return outputs; }
      set { outputs = value; OnOutputsChanged(); }
    }

    /// <summary>
    /// Backing list for Outputs.
    /// </summary>
    private System.Collections.Generic.List<string> outputs;

    #region Private fields

    /// <summary>
    /// Supplies the value that is compared against the output names.
    /// </summary>
    private Connection valueToCompareConnection;
    private Connection inConnection;
    /// <summary>
    /// Output taken when no name in Outputs matches the value.
    /// </summary>
    private Connection defaultConnection;

    /// <summary>
    /// One connection per entry in Outputs.
    /// </summary>
    private IEnumerable<Connection> outConnections;

    #endregion

    #region Constructors

    /// <summary>
    ///   Initializes a new <see cref="SwitchBlock"/> instance.
    /// </summary>
    public SwitchBlock()
    {
    }

    #endregion

    #region Event handlers

    /// <summary>
    /// Matches EventHandler&lt;EventArgs&gt;, so it can be attached to change events.
    /// </summary>
    private void SwitchBlock_Changed(object sender, System.EventArgs e)
    {

    }

    #endregion

    #region Methods

    /// <summary>
    ///   Called when the list of outputs is changed.
    /// </summary>
    protected virtual void OnOutputsChanged()
    {
        // One output connection a case, named after the case.
        outConnections = AddOutputs(outputs ?? new List<string>());
    }
    /// <summary>
    ///   Initializes this object instance.
    /// </summary>
    public override void Init()
    {
        inConnection = new Connection("In", this, ConnectionType.EventIn);
        valueToCompareConnection = new Connection("Value", this, ConnectionType.Data, typeof(object));
        defaultConnection = new Connection("Default", this, ConnectionType.EventOut);
        AddConnection(inConnection);
        AddConnection(valueToCompareConnection);
        AddConnection(defaultConnection);
        OnOutputsChanged();
    }

    /// <summary>
    ///   Initiialize the <see cref="SimpleBlock"/> values and properties using the local scope
    ///   in the given context.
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
        // The output named like the value, else the default output.
        var value = Convert.ToString(valueToCompareConnection.GetValue<object>(context), System.Globalization.CultureInfo.InvariantCulture);
        Connection next = defaultConnection;
        foreach (var connection in outConnections)
            if (connection.Name == value)
                next = connection;
        result.Set(next);
    }
    #endregion
  }
}
