using System;

namespace Ixtarex.Templates
{
	/// <summary>
	/// How a template is applied to an instance.
	/// </summary>
	[Flags]
	public enum ApplyOptions
	{
		Default = 0,
		/// <summary>
		/// Leaves the instance's ParentTemplate as it is.
		/// </summary>
		SkipObjectGraph = 1,
	}
}
