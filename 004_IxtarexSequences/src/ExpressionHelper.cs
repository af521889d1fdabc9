namespace Ixtarex.Sequences
{
	/// <summary>
	/// Declares no members, so it holds no state or behaviour of its own.
	/// </summary>
	public class ExpressionHelper
	{
	}
}
