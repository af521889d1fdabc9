using Ixtarex.Util;
using System;

namespace Ixtarex.Sequences
{
  /// <summary>
  /// Listed as "Toggle" in the "Action" category.
  /// </summary>
  [SequenceBlock("Toggle", "Action")]
  public class ToggleBlock : ActionBlock
  {
    /// <summary>
    /// Current state. It decides whether OutOnConnection or OutOffConnection is the active output.
    /// </summary>
    private bool currentValue;

    /// <summary>
    /// Holds the starting value. It is a field despite its PascalCase name.
    /// </summary>
    private SequenceProperty<bool> StartValueProperty;

    #region Connections

    /// <summary>
    ///   In connection.
    /// </summary>
    public Connection InConnection { get; private set; }

    /// <summary>
    ///   Toggle connection.
    /// </summary>
    public Connection ToggleConnection { get; private set; }

    /// <summary>
    ///   Out on connection.
    /// </summary>
    public Connection OutOnConnection { get; private set; }

    /// <summary>
    ///   Out off connection.
    /// </summary>
    public Connection OutOffConnection { get; private set; }

    #endregion

    #region Constructors

    /// <summary>
    ///   Initializes a new <see cref="ToggleBlock"/> instance.
    /// </summary>
    public ToggleBlock()
    {
    }

    #endregion

    #region Methods

    /// <summary>
    ///   Initializes this object instance.
    /// </summary>
    public override void Init()
    {
      InConnection = AddConnection("In", ConnectionType.EventIn);
      ToggleConnection = AddConnection("Toggle", ConnectionType.EventIn);
      OutOnConnection = AddConnection("OutOn", ConnectionType.EventOut);
      OutOffConnection = AddConnection("OutOff", ConnectionType.EventOut);
      StartValueProperty = new SequenceProperty<bool>("StartValue");
      AddConnection(new Data(StartValueProperty.Name, this, StartValueProperty, typeof(bool)));
    }

    /// <summary>
    ///   The value starts as the start value.
    /// </summary>
    public override void Init(IScriptContext context)
    {
      CurrentValue = StartValueProperty.Value;
    }

    /// <summary>
    ///   Executes the block.
    /// </summary>
    /// <param name="input">The input connection.</param>
    /// <param name="context">The sequences context.</param>
    /// <param name="result">Set the result of the block.</param>
    public override void Run(Connection input, IScriptContext context, RunResult result)
    {
      // Toggle flips the value; In goes on through the output of the value.
      if (input == ToggleConnection)
        CurrentValue = !currentValue;
      else
        result.Set(currentValue ? OutOnConnection : OutOffConnection);
    }

    /// <summary>
    ///   Sets the current value and updates output connection if needed.
    /// </summary>
    private bool CurrentValue
    {
      // Set-only and private. Per its summary, assigning it may also change the active output.
      set { currentValue = value; }
    }
    #endregion
  }
}
