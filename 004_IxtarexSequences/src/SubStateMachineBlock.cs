using Ixtarex.Logs;
using Ixtarex.Util;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Sequences.Blocks;

namespace Ixtarex.Sequences
{
  /// <summary>
  ///   Defines a state block. It is used with state machine.
  /// </summary>
  [SequenceBlock("Sub state", "State machine")]
  public class SubStateMachineBlock : StateBlock
  {
    /// <summary>
    /// Name of the target state machine. SubSequence holds the resolved sequence itself.
    /// </summary>
    private string subStateMachine;

    /// <summary>
    /// Backing delegate for SubStateMachineNameChanged. Like StateNameChanged, its arguments carry
    /// no old or new value.
    /// </summary>
    private PropertyChangedEventHandler subStateMachineNameChanged;

    /// <summary>
    ///   Called when the sub state machine name is changed.
    /// </summary>
    public event PropertyChangedEventHandler SubStateMachineNameChanged{add{ }remove{}}

    /// <summary>
    ///   Default constructor.
    /// </summary>
    public SubStateMachineBlock()
    {
    }

    /// <summary>
    ///   Called when the sub state machine name is changed.
    /// </summary>
    /// <param name="oldValue">The old name.</param>
    /// <param name="newValue">The new name.</param>
    protected virtual void OnSubStateMachineNameChanged(string oldValue, string newValue)
    {
    }

    /// <summary>
    ///   Gets or sets the sub state machine where to go during execution.
    /// </summary>
    [BlockProperty]
    public string SubStateMachine
    { set { subStateMachine = value; } }

    /// <summary>
    /// SubSequence has a private setter, so this is the only way code outside the class can assign
    /// it.
    /// </summary>
    public void SetSubSequence(Sequence sequence)
    {
      SubSequence = sequence;
    }

    /// <summary>
    ///   Entering the block enters its state, and starts its sub state machine afresh for the same
    ///   host: the flows of its start events run in the flow that entered it.
    /// </summary>
    public override void Run(Connection input, IScriptContext context, RunResult result)
    {
      base.Run(input, context, result);
      if (SubSequence == null)
        return;
      SubSequence.Init(BaseHost.Of(context) ?? context);
      foreach (var entry in SubSequence.EntryPoints.OfType<EventBlock>().Where(block => block.EventName == "Start"))
        context.scriptContext_EventTriggered(this, new EventTriggeredEventArgs(entry.Outputs, null, entry.Properties));
    }

    /// <summary>
    ///   Gets the sub state machine.
    /// </summary>
    public Sequence SubSequence
    { get; private set; }
  }
}
