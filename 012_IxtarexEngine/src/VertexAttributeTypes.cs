/*
 * Vertex component data types. Count equals the number of real types, which is 7, and Unknown is
 * pinned to 255.
 */
using System;

namespace Ixtarex.Engine
{
	public enum VertexAttributeTypes
	{
		Byte,
		UByte,
		Short,
		UShort,
		Int,
		UInt,
		Float,
		Count,
		Unknown=255
	};
}
