/*
 * Byte-backed distance functions. EDF_COUNT equals 3, the number of members before it.
 */
namespace glitch.ps3
{
	public enum E_DISTANCE_FUNC : byte
	{
		EDF_EUCLIDEAN,
		EDF_MANHATTAN,
		EDF_NATURAL,
		EDF_COUNT
	}
}
