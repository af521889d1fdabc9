using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Which kinds of unused native resources GameApplication.RemoveUnusedGlitchResources frees;
	/// it crosses to the native side as a uint, whose bits the native core defines.
	/// </summary>
	[Flags]
	public enum GlitchRemoveUnusedFilter : uint
	{
		None = 0,
		All = 0xFFFFFFFF,
	}
}
