/*
 * Byte-backed cellular return types. The last member, ECRT_COUNT, equals 9, the number of members
 * before it.
 */
namespace glitch.ps3
{
	public enum E_CELLULAR_RETURN_TYPE : byte
	{
		ECRT_CELL_VALUE,
		ECRT_DISTANCE,
		ECRT_DISTANCE_2,
		ECRT_DISTANCE_2_ADD,
		ECRT_DISTANCE_2_SUB,
		ECRT_DISTANCE_2_MUL,
		ECRT_DISTANCE_2_DIV,
		ECRT_NOISE_LOOKUP,
		ECRT_DISTANCE_2_CAVE,
		ECRT_COUNT
	}
}
