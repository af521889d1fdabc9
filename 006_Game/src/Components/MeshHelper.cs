using System.Collections.Generic;
using Game.Components.CampaignMap.Locations;
using Ixtarex.Engine;

namespace Game.Components
{
	/// <summary>
	/// Geometry of a level shape's outline: its points, their normals and the stroke quads of its
	/// edge; and the names of the map's POI meshes.
	/// </summary>
	public static class MeshHelper
	{
		/// <summary>
		/// The name of a POI prop's customization in a state, as "prop_Active".
		/// </summary>
		public static string GetCustomizationNameForState(string propState, Poi.ActiveState state)
		{
			return $"{propState}_{state}";
		}

		/// <summary>
		/// One quad of a stroke, around one segment of an outline.
		/// </summary>
		public struct StrokeRect
		{
			public Vector2 TopLeft;
			public Vector2 TopRight;
			public Vector2 BottomRight;
			public Vector2 BottomLeft;
		}

		/// <summary>
		/// A copy of the outline's points (at the path quality), which the caller may change.
		/// </summary>
		public static List<Vector2> GetPoints(SvgComponent svg)
		{
			return svg.pathPoints != null ? new List<Vector2>(svg.pathPoints) : new List<Vector2>();
		}

		/// <summary>
		/// The unit normal at each point of the closed outline: the mean of the normals of the two
		/// segments that meet there.
		/// </summary>
		public static List<Vector2> GetNormals(List<Vector2> points)
		{
			var normals = new List<Vector2>(points.Count);
			for (int i = 0; i < points.Count; i++)
			{
				var prev = points[(i + points.Count - 1) % points.Count];
				var next = points[(i + 1) % points.Count];
				var normal = SegmentNormal(prev, points[i]) + SegmentNormal(points[i], next);
				normals.Add(normal.Length > 0 ? normal / normal.Length : normal);
			}
			return normals;
		}

		/// <summary>
		/// One quad per segment of the closed outline, width wide, centred on the outline: each end
		/// is moved half the width along its point's normal, out (top) and in (bottom).
		/// </summary>
		public static StrokeRect[] GetStrokeRects(Vector2[] points, Vector2[] normals, float width)
		{
			var rects = new StrokeRect[points.Length];
			float half = width / 2;
			for (int i = 0; i < points.Length; i++)
			{
				int j = (i + 1) % points.Length;
				rects[i] = new StrokeRect
				{
					TopLeft = points[i] + normals[i] * half,
					TopRight = points[j] + normals[j] * half,
					BottomRight = points[j] - normals[j] * half,
					BottomLeft = points[i] - normals[i] * half
				};
			}
			return rects;
		}

		private static Vector2 SegmentNormal(Vector2 from, Vector2 to)
		{
			var direction = to - from;
			float length = direction.Length;
			return length > 0 ? new Vector2(direction.Y / length, -direction.X / length) : Vector2.Zero;
		}
	}
}
