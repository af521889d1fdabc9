namespace Ixtarex.Sequences
{
	/// <summary>
	/// A block field holding the name of the instance a block works on.
	/// </summary>
	public class InstanceField : CustomField
	{
		public InstanceField(string value) : base(value)
		{
		}
	}
}
