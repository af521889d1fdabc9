namespace Ixtarex.Sequences
{
  /// <summary>
  /// States are plain strings, and all four events share StateChangedDelegate, so a single handler
  /// method can subscribe to any of them.
  /// </summary>
  public interface IStateMachine
  {
    // Summary:
    //     Occurs when [enter state].
    event StateChangedDelegate EnterState;

    // Summary:
    //     Occurs after [enter state].
    event StateChangedDelegate PostEnterState;

    // Summary:
    //     Occurs when [changing state].
    event StateChangedDelegate ChangingState;

    // Summary:
    //     Occurs when [exit state].
    event StateChangedDelegate ExitState;

    // Summary:
    //     Changes the state.
    //
    // Parameters:
    //   newState:
    //     The new state.
    void ChangeState(string newState);

    // Summary:
    //     Gets the state.
    //
    // Value:
    //     The state.
    string State { get; }

    // Summary:
    //     Gets the owner.
    //
    // Value:
    //     The owner.
    object Owner { get; }
  }
}
