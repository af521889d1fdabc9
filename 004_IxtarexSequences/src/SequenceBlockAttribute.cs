using System;

namespace Ixtarex.Sequences
{
	/// <summary>
	/// Marks a block class: the name a sequence file gives its type, and the category it is listed
	/// under.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class SequenceBlockAttribute : Attribute
	{
		public SequenceBlockAttribute(string name, string category = null)
		{
			this.Name = name;
			this.Category = category;
		}

		public string Name { get; private set; }

		public string Category { get; private set; }
	}
}
