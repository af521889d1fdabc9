using System;

namespace Game
{
	/// <summary>
	/// Marks a field, or the property over it, whose value is read and written through the
	/// property, not the field (the field itself is not serialized).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class UsePropertyAttribute : Attribute
	{
	}
}
