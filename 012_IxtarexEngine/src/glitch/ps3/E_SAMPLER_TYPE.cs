/*
 * Byte-backed sampler types. EST_COUNT equals 10. EST_SPATIAL_COUNT is a sampler type, not the
 * count.
 */
namespace glitch.ps3
{
	public enum E_SAMPLER_TYPE : byte
	{
		EST_CONSTANT,
		EST_IMAGE,
		EST_ANIMATION,
		EST_RANDOM,
		EST_NOISE,
		EST_GEOMETRY,
		EST_SPATIAL_CLOSEST,
		EST_SPATIAL_SUM,
		EST_SPATIAL_AVERAGE,
		EST_SPATIAL_COUNT,
		EST_COUNT
	}
}
