using Ixtarex.Logs;
using Ixtarex.Util;
using System.ComponentModel;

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
    { set {} }

    /// <summary>
    /// SubSequence has a private setter, so this is the only way code outside the class can assign
    /// it.
    /// </summary>
    public void SetSubSequence(Sequence sequence)
    {
    }

    /// <summary>
    ///   Gets the sub state machine.
    /// </summary>
    public Sequence SubSequence
    { get; private set; }
  }
}
