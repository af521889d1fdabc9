namespace Ixtarex.Sequences
{
	/// <summary>
	/// A block field holding the name of a method of the instance.
	/// </summary>
	public class MethodField : CustomField
	{
		public MethodField(string value) : base(value)
		{
		}
	}
}
