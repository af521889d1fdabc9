#pragma warning disable CS3021

namespace Ixtarex.Sequences
{
	/// <summary>
	/// An operator that checks if a value is greater than or equal to another
	/// </summary>
	[OperatorAttribute(">=")]
	public class OperatorGreaterEQThan : OperatorToken, Token
	{
		/// <summary>
		/// The three comparisons share priority 3, above &amp;&amp; at 2 and || at 1. The attribute
		/// string is the key TokenFactory registers this class under.
		/// </summary>
		const int priority = 3;
		public OperatorType Type { get; private set; } = OperatorType.GreaterEQThan;
		public int Priority { get; } = priority;

		public ValueToken Eval(ValueToken left, ValueToken right)
		{
			return new ConstantToken(System.Convert.ToDouble(left.Value, System.Globalization.CultureInfo.InvariantCulture) >= System.Convert.ToDouble(right.Value, System.Globalization.CultureInfo.InvariantCulture));
		}
	}
	/// <summary>
	/// An operator that equals than another
	/// </summary>
	[OperatorAttribute("==")]
	public class OperatorEQ : OperatorToken, Token
	{
		const int priority = 3;
		public OperatorType Type { get; private set; } = OperatorType.EQ;
		public int Priority { get; } = priority;

		public ValueToken Eval(ValueToken left, ValueToken right)
		{
			return new ConstantToken(object.Equals(left.Value, right.Value) || left.Value != null && right.Value != null && left.Value.ToString() == right.Value.ToString());
		}
	}
	/// <summary>
	/// Returns true if not equal to another, false otherwise
	/// </summary>
	[OperatorAttribute("!=")]
	public class OperatorNEQ : OperatorToken, Token
	{
		const int priority = 3;
		public OperatorType Type { get; private set; } = OperatorType.NEQ;
		public int Priority { get; } = priority;

		public ValueToken Eval(ValueToken left, ValueToken right)
		{
			return new ConstantToken(!(bool)new OperatorEQ().Eval(left, right).Value);
		}
	}
	/// <summary>
	/// Performs a logic and operator between two values/expressions.
	/// </summary>
	[OperatorAttribute("&&")]
	public class OperatorAnd : OperatorToken, Token
	{
		/// <summary>
		/// Sits between the comparisons at 3 and || at 1.
		/// </summary>
		const int priority = 2;
		public OperatorType Type { get; private set; } = OperatorType.And;
		public int Priority { get; } = priority;

		public ValueToken Eval(ValueToken left, ValueToken right)
		{
			return new ConstantToken(System.Convert.ToBoolean(left.Value) && System.Convert.ToBoolean(right.Value));
		}
	}
	/// <summary>
	/// Performs a logic or operator between two values/expressions.
	/// </summary>
	[OperatorAttribute("||")]
	public class OperatorOr : OperatorToken, Token
	{
		/// <summary>
		/// The lowest priority of the operators shown here.
		/// </summary>
		const int priority = 1;
		public OperatorType Type { get; private set; } = OperatorType.Or;
		public int Priority { get; } = priority;

		public ValueToken Eval(ValueToken left, ValueToken right)
		{
			return new ConstantToken(System.Convert.ToBoolean(left.Value) || System.Convert.ToBoolean(right.Value));
		}
	}
}
