/*
 * Primitive topologies: point lists, and plain and indexed forms of triangle lists, line lists and
 * line strips.
 */
namespace Ixtarex.Engine
{
	public enum PrimitiveType
	{
		PointList,
		TriangleList,
		LineList,
		LineStripList,
		IndexedTriangleList,
		IndexedLineList,
		IndexedLineStripList,
	}
}
