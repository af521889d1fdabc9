/*
 * Byte-backed fractal types. EFT_COUNT equals 3, the number of members before it.
 */
namespace glitch.ps3
{
	public enum E_FRACTAL_TYPE : byte
	{
		EFT_FBM,
		EFT_BILLOW,
		EFT_RIGID_MULTI,
		EFT_COUNT
	}
}
