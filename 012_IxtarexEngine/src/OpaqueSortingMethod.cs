/*
 * Orders for drawing opaque objects, by material alone or front to back; Unknown is -1.
 */
namespace Ixtarex.Engine
{
	public enum OpaqueSortingMethod
	{
		MaterialOnly = 0,
		FrontToBackDistanceFirst = 1,
		FrontToBackMaterialFirst = 2,
		Unknown = -1,
	}

}
