/*
 * How polygons are rasterized: filled, as edges, or as points.
 */
namespace Ixtarex.Engine
{
	public enum PolygonMode
	{
		Fill,
		Line,
		Point
	}
}
