namespace Ixtarex.Sequences
{
  // Summary:
  //     Interface for operator's token
  public interface OperatorToken : Token
  {
    // Summary:
    //     Gets the token type.
    //
    // Value:
    //     The token type.
    OperatorType Type { get; }

    // Summary:
    //     Gets this token priority.
    //
    // Value:
    //     The token priority.
    int Priority { get; }

    // Summary:
    //     Evaluate operator
    //
    // Parameters:
    //   left:
    //     value to the left of operator
    //
    //   right:
    //     value to the right of operator
    //
    // Returns:
    //     result of evaluation
    ValueToken Eval(ValueToken left, ValueToken right);
  }
}
