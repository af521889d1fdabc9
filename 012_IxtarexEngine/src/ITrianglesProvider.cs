/*
 * Reports a triangle count through a single method.
 */
namespace Ixtarex.Engine
{
	public interface ITrianglesProvider
	{
		int GetTrianglesCount();
	}
}
