namespace Ixtarex.Sequences
{
  /// <summary>
  /// Event delegate for [un]registring event handler of links
  /// </summary>
  /// <param name="sender">sender of event</param>
  /// <param name="e">event argument</param>
  public delegate void LinkUsedEventHandler(object sender, LinkUsedEventArg e);
}
