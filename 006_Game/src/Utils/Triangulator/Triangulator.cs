using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Utils.Triangulator
{
	public static class Triangulator
	{
		enum WindingOrder
		{
			Clockwise,
			CounterClockwise
		}
		
		private static void ClipNextEar(ICollection<Triangle> triangles) { }

		private static void ValidateAdjacentVertex(Vertex vertex) { }

		private static void FindConvexAndReflexVertices() { }

		private static void FindEarVertices() { }
	}
}
