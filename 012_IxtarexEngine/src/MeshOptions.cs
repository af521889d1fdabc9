/*
 * Flags for mesh buffers; Dynamic is the union of DynamicVertex and DynamicIndex, which is 1 OR 2,
 * or 3.
 */
using System;

namespace Ixtarex.Engine
{
	[Flags]
	public enum MeshOptions
	{
		None = 0,
		DynamicVertex = (1 << 0),
		DynamicIndex = (1 << 1),
		Dynamic = (DynamicVertex | DynamicIndex),
	}
}
