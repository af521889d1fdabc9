using System;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Marks a block member as a block property: its order, whether sequence files store it, whether
	/// it may be exposed, and whether the property grid hides it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public class BlockPropertyAttribute : Attribute
	{
		public int Order { get; set; }

		public bool Serializable { get; set; } = true;

		public bool Exposable { get; set; }

		public bool HideInPropertyGrid { get; set; }
	}
}
