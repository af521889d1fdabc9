/*
 * Vertex handling options: None at 0, or the single Bind bit with value 1.
 */
namespace Ixtarex.Engine
{
	public enum MeshVertexOptions
	{
		None = 0,
		Bind = (1 << 0),
	}
}
