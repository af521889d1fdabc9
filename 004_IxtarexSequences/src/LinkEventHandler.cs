namespace Ixtarex.Sequences
{
  /// <summary>
  /// Event delegate for links
  /// </summary>
  /// <param name="sender">sender of event</param>
  /// <param name="e">event argument</param>
  public delegate void LinkEventHandler(object sender, LinkEventArgs e);
}
