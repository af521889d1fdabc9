namespace Ixtarex.Sequences
{
  /// <summary>
  /// Event delegate for trigger
  /// </summary>
  public delegate void PopEventCallback();
}
