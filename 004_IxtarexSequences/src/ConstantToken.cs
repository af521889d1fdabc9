namespace Ixtarex.Sequences
{
	/// <summary>
	/// A value token holding a value known when the expression is read or evaluated.
	/// </summary>
	public class ConstantToken : ValueToken
	{
		public ConstantToken(object value)
		{
			this.Value = value;
		}

		public object Value { get; private set; }
	}
}
