namespace Ixtarex.Sequences
{
  // Summary:
  //     Token type of operators
  public enum OperatorType
  {
    Comparison,
    Logical,
    Decimal,
    /// <summary>
    /// Unary operators still go through the two-operand Eval signature.
    /// </summary>
    UnaryDecimal,
    EQ,
    NEQ,
    GreaterEQThan,
    And,
    Or
  }
}
