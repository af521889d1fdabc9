/*
 * How sprite borders are normalized: not at all, or by the minimum, average or maximum.
 */
namespace Ixtarex.Engine
{
	public enum SpriteBordersNormalization
	{
		None,
		Min,
		Average,
		Max
	}
}
