/*
 * Index handling bits; each value is a distinct power of two, so Translate and Bind together give
 * 3.
 */
namespace Ixtarex.Engine
{
	public enum MeshIndexOptions
	{
		None = 0,
		Translate = (1 << 0),
		Bind = (1 << 1),
	}
}
