/*
 * Byte-backed perturbation types. EPT_COUNT equals 6, and that count includes EPT_NONE.
 */
namespace glitch.ps3
{
	public enum E_PERTURBATION_TYPE : byte
	{
		EPT_NONE,
		EPT_GRADIENT,
		EPT_GRADIENT_FRACTAL,
		EPT_NORMALISE,
		EPT_GRADIENT_NORMALISE,
		EPT_GRADIENT_FRACTAL_NORMALISE,
		EPT_COUNT
	}
}
