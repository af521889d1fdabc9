namespace Ixtarex.Sequences
{
  /// <summary>
  /// Event delegate for property changes
  /// </summary>
  /// <param name="sender">sender of event</param>
  /// <param name="e">event argument</param>
  public delegate void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e);
}
