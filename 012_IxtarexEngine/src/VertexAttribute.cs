using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Marks a field of a vertex structure as one element of the vertex; VertexFieldInfo pairs
	/// the field with it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class VertexAttribute : Attribute
	{
	}
}
