/*
 * Links a reflected struct field to its vertex attribute and an offset.
 */
using System;
using System.Reflection;

namespace Ixtarex.Engine
{
	public struct VertexFieldInfo
	{
		public FieldInfo FieldInfo;
		public VertexAttribute Attribute;
		public int Offset;
	}
}
