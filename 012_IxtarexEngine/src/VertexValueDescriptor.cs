/*
 * Describes one vertex value by its component type and an array size.
 */
using System;

namespace Ixtarex.Engine
{
	internal struct VertexValueDescriptor
	{
		public VertexAttributeTypes ValueType;
		public int ArraySize;
	}
}
