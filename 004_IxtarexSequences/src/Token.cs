namespace Ixtarex.Sequences
{
	/// <summary>
	/// A token of a sequence expression: an operator or a value.
	/// </summary>
	public interface Token
	{
	}
}
