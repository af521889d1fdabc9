using System.Collections.Generic;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The vertex attributes that a mesh part holds.
	/// </summary>
	public class VertexAttributesCollection : List<VertexAttributes>
	{
	}
}
