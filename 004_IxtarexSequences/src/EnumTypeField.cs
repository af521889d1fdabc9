namespace Ixtarex.Sequences
{
	/// <summary>
	/// A block field holding the name of an enum type.
	/// </summary>
	public class EnumTypeField : CustomField
	{
		public EnumTypeField(string value) : base(value)
		{
		}
	}
}
