using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Which kinds of unused native resources GameApplication.RemoveUnusedGlitchResources frees;
	/// it crosses to the native side as a uint.
	/// </summary>
	[Flags]
	public enum GlitchRemoveUnusedFilter : uint
	{
		None = 0,
		Textures = 1,
		Meshes = 2,
		Materials = 4,
		All = 0xFFFFFFFF,
	}
}
