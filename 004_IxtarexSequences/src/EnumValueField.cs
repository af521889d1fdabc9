namespace Ixtarex.Sequences
{
	/// <summary>
	/// A block field holding the name of a value of the enum type.
	/// </summary>
	public class EnumValueField : CustomField
	{
		public EnumValueField(string value) : base(value)
		{
		}
	}
}
