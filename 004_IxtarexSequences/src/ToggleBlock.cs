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

    /// <summary>
    ///   Sets the current value and updates output connection if needed.
    /// </summary>
    private bool CurrentValue
    {
      // Set-only and private. Per its summary, assigning it may also change the active output.
      set{}
    }
    #endregion
  }
}
