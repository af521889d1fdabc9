namespace Ixtarex.Sequences
{
  /// <summary>
  /// Event delegate for sub state machines
  /// </summary>
  /// <param name="sender">sender of event</param>
  /// <param name="e">event argument</param>
  public delegate void SubStateMachineDelegate(object sender, SubStateMachineEventArgs e);
}
