using System;

namespace Ixtarex.Templates
{
	/// <summary>
	/// Flags kept per node of a templatable instance.
	/// </summary>
	public static class Templatable
	{
		[Flags]
		public enum TemplateFlags
		{
			None = 0,
			/// <summary>
			/// Set by hand: templates leave the node alone.
			/// </summary>
			Overriden = 1,
			SoftOverriden = 2,
			Soft = 4,
			/// <summary>
			/// Follows the template.
			/// </summary>
			Dependent = 8,
			Wildcard = 16,
			ValueNode = 32,
			ClassNode = 64,
			RefNode = 128,
			TopValueNode = 256,
		}
	}
}
