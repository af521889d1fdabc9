/*
 * Byte-backed noise types. ENT_COUNT equals 10, the number of members before it.
 */
namespace glitch.ps3
{
	public enum E_NOISE_TYPE : byte
	{
		ENT_VALUE,
		ENT_FRACTAL_VALUE,
		ENT_PERLIN,
		ENT_FRACTAL_PERLIN,
		ENT_SIMPLEX,
		ENT_FRACTAL_SIMPLEX,
		ENT_WHITE_NOISE,
		ENT_CELLULAR,
		ENT_CUBIC,
		ENT_FRACTAL_CUBIC,
		ENT_COUNT
	}
}
