/*
 * The six cube map faces, in positive then negative order for the X, Y and Z axes.
 */
namespace Ixtarex.Engine
{
	public enum TextureCubeFace
	{
		PositiveX,
		NegativeX,
		PositiveY,
		NegativeY,
		PositiveZ,
		NegativeZ
	}
}
