namespace Ixtarex.Sequences
{
  /// <summary>
  /// Event delegate for spawned instance
  /// </summary>
  /// <param name="sender">sender of event</param>
  /// <param name="e">event argument</param>
  public delegate void InstanceEventHandler(object sender, InstanceEventArgs e);
}
