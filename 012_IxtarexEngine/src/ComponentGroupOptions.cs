using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// How a component group keeps its members: active ones only, in order, and whether it lives
	/// as long as the world.
	/// </summary>
	[Flags]
	public enum ComponentGroupOptions
	{
		None = 0,
		ActiveOnly = 1 << 0,
		Ordered = 1 << 1,
		Permanent = 1 << 2
	}
}
