using System.Collections.Generic;
using System.ComponentModel;

namespace Ixtarex.Sequences
{
  /// <summary>
  ///   Defines a state block. It is used with state machine.
  /// </summary>
  [SequenceBlock("State", "State machine")]
  public class StateBlock : ActionBlock, State
  {
    #region Control items

    /// <summary>
    ///   Gets the text of the block.
    /// </summary>
    public override string Text
    {
      // The text shown on the block.
      get
      {
			return "";
      }
    }

    #endregion

    #region Events

    /// <summary>
    ///   Called when the state name is changed.
    /// </summary>
    public event PropertyChangedEventHandler StateNameChanged{add{ }remove{}}

    #endregion

    #region Properties

    /// <summary>
    /// Backing value for State. OnStateNameChanged takes the old and new values, so this field must
    /// still hold the old name when that method is called.
    /// </summary>
    private string state;

    /// <summary>
    ///   Gets the current state.
    /// </summary>
    [BlockProperty]
    public string State
    {
      get { return state; }
      set { state = value; }
    }

    #endregion

    /// <summary>
    ///   Gets the input connection.
    /// </summary>
    public Connection InConnection { get; private set; }

    /// <summary>
    ///   Gets the output connection.
    /// </summary>
    public Connection OutConnection { get; private set; }

    #region Private methods & events

    /// <summary>
    /// Private fields held alongside the public InConnection and OutConnection properties. The two
    /// are separate storage.
    /// </summary>
    private Connection inConnection;
    private Connection outConnection;

    /// <summary>
    /// PropertyChangedEventArgs carries only a property name, so subscribers do not receive the old
    /// and new names given to OnStateNameChanged.
    /// </summary>
    private PropertyChangedEventHandler stateNameChanged;

    #endregion

    #region Constructors

    /// <summary>
    ///   Default constructor.
    /// </summary>
    public StateBlock()
    {
    }

    /// <summary>
    ///   Makes the input, through which the state is entered, and the output.
    /// </summary>
    public override void Init()
    {
      InConnection = AddConnection("In", ConnectionType.EventIn);
      OutConnection = AddConnection("Out", ConnectionType.EventOut);
    }

    /// <summary>
    ///   Entering the block changes the host's state machine to its state; the flow goes on through
    ///   the output.
    /// </summary>
    public override void Run(Connection input, IScriptContext context, RunResult result)
    {
      (BaseHost.Of(context) as SequenceHost)?.StateMachine.ChangeState(State);
      result.Set(OutConnection);
    }

    #endregion

    #region Methods

    /// <summary>
    ///   Called when the state name is changed.
    /// </summary>
    /// <param name="oldValue">The old name.</param>
    /// <param name="newValue">The new name.</param>
    protected virtual void OnStateNameChanged(string oldValue, string newValue)
    {
    }

    /// <summary>
    ///   Gets a value indicating whether this <see cref="StateBlock"/> is an entry or exit node.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is entry or exit; otherwise, <c>false</c>.
    /// </value>
    public bool IsEntryOrExit
    { get; }

    /// <summary>
    ///   Gets a value indicating whether this instance is entry.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is entry; otherwise, <c>false</c>.
    /// </value>
    public bool IsEntry
    { get; }

    /// <summary>
    ///   Gets a value indicating whether this instance is exit.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance is exit; otherwise, <c>false</c>.
    /// </value>
    public bool IsExit
    { get; }

    /// <summary>
    ///   The action blocks run when the state is entered, the property their flow comes from, the
    ///   transition blocks leaving the state, and the event its exit sends.
    /// </summary>
    internal List<ActionBlock> animationBlocksList = new List<ActionBlock>();
    internal SequenceProperty outputTransitionsPropertyListByEvent = new SequenceProperty { Name = "Transitions" };
    internal List<Block> transitionBlocksList = new List<Block>();
    internal StateChangeEvent exitConditionEvent = new StateChangeEvent("exit");

    #endregion
  }
}
