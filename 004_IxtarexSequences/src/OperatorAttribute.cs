using System;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Names the text of an operator token, under which the token factory registers its class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class OperatorAttribute : Attribute
	{
		public OperatorAttribute(string @operator)
		{
			this.Operator = @operator;
		}

		public string Operator { get; private set; }
	}
}
