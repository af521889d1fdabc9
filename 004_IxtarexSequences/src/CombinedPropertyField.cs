namespace Ixtarex.Sequences
{
	/// <summary>
	/// A block field holding a property path made of an instance name and a property name.
	/// </summary>
	public class CombinedPropertyField : CustomField
	{
		public CombinedPropertyField(string value) : base(value)
		{
		}
	}
}
