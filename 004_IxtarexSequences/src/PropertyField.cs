namespace Ixtarex.Sequences
{
	/// <summary>
	/// A block field holding the name of a property of the instance.
	/// </summary>
	public class PropertyField : CustomField
	{
		public PropertyField(string value) : base(value)
		{
		}
	}
}
