/*
 * Triangulates a 2D polygon by ear clipping. Tessellate copies the vertices and finds the winding
 * from the sign of the shoelace sum. It then repeatedly removes the first vertex that is convex
 * for that winding and whose triangle holds no other vertex, inside or on an edge, until three
 * remain. Cross, IsConvex and IsInTriangle are the geometric tests it relies on.
 */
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
		
		/// <summary>
		/// Triangulates the simple polygon by clipping its ears: the vertices of the triangles,
		/// three by three, each triangle wound as the polygon is.
		/// </summary>
		public static List<Vector2> Tessellate(List<Vector2> polygon)
		{
			var triangles = new List<Vector2>();
			var remaining = new List<Vector2>(polygon);
			float area = 0;
			for (int i = 0; i < remaining.Count; i++)
			{
				var a = remaining[i];
				var b = remaining[(i + 1) % remaining.Count];
				// The sum is twice the signed area. For the square (0,0),(1,0),(1,1),(0,1) it adds
				// 0+1+1+0 = 2, which is positive, so the polygon is counter-clockwise.
				area += a.X * b.Y - b.X * a.Y;
			}
			// A zero area, as for collinear points or an empty list, counts as counter-clockwise.
			var order = area >= 0 ? WindingOrder.CounterClockwise : WindingOrder.Clockwise;
			while (remaining.Count > 3)
			{
				int ear = -1;
				for (int i = 0; i < remaining.Count && ear < 0; i++)
				{
					var prev = remaining[(i + remaining.Count - 1) % remaining.Count];
					var current = remaining[i];
					var next = remaining[(i + 1) % remaining.Count];
					if (!IsConvex(prev, current, next, order))
						continue;
					bool empty = true;
					// Corners are skipped by value, so a repeated vertex never blocks an ear. A
					// point lying on an edge does block it.
					foreach (var point in remaining)
						if (point != prev && point != current && point != next && IsInTriangle(point, prev, current, next))
						{
							empty = false;
							break;
						}
					if (empty)
						ear = i;
				}
				// A polygon with no ear left (self-intersecting) has its next vertex clipped anyway.
				if (ear < 0)
					ear = 0;
				triangles.Add(remaining[(ear + remaining.Count - 1) % remaining.Count]);
				triangles.Add(remaining[ear]);
				triangles.Add(remaining[(ear + 1) % remaining.Count]);
				remaining.RemoveAt(ear);
			}
			// Input with fewer than three vertices returns an empty list.
			if (remaining.Count == 3)
				triangles.AddRange(remaining);
			return triangles;
		}

		private static float Cross(Vector2 a, Vector2 b, Vector2 c)
		{
			return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
		}

		private static bool IsConvex(Vector2 prev, Vector2 current, Vector2 next, WindingOrder order)
		{
			float cross = Cross(prev, current, next);
			// The test is strict, so the search never picks a collinear vertex as an ear.
			return order == WindingOrder.CounterClockwise ? cross > 0 : cross < 0;
		}

		private static bool IsInTriangle(Vector2 point, Vector2 a, Vector2 b, Vector2 c)
		{
			float d1 = Cross(a, b, point), d2 = Cross(b, c, point), d3 = Cross(c, a, point);
			bool hasNegative = d1 < 0 || d2 < 0 || d3 < 0, hasPositive = d1 > 0 || d2 > 0 || d3 > 0;
			// A point counts as inside when the three signs never disagree, so zeros on an edge
			// count too.
			return !(hasNegative && hasPositive);
		}

		private static void ClipNextEar(ICollection<Triangle> triangles) { }

		private static void ValidateAdjacentVertex(Vertex vertex) { }

		private static void FindConvexAndReflexVertices() { }

		private static void FindEarVertices() { }
	}
}
