namespace Ixtarex.Sequences
{
  /// <summary>
  /// Event delegate for state changes
  /// </summary>
  /// <param name="sender">sender of event</param>
  /// <param name="e">event argument</param>
  public delegate void StateChangedDelegate(object sender, StateChangedEventArgs e);
}
