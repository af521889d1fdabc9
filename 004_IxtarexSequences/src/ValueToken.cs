namespace Ixtarex.Sequences
{
  // Summary:
  //     Token contains value
  public interface ValueToken : Token
  {
    // Summary:
    //     Gets the value.
    //
    // Value:
    //     The value of token
    object Value { get; }
  }
}
