namespace Ixtarex.Templates
{
	/// <summary>
	/// The kind of a node name: a property name, a tag (such as the layer list) or an array index.
	/// </summary>
	public enum TNameType
	{
		None,
		Property,
		Tag,
		Integer,
	}
}
