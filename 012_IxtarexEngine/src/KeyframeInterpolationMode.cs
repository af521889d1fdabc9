/*
 * How values between keyframes are interpolated: held constant, linear, or by curves with
 * automatic, free or broken tangents.
 */
namespace Ixtarex.Engine
{
	public enum KeyframeInterpolationMode
	{
		Constant,
		Linear,
		AutomaticTangents,
		FreeTangents,
		BrokenTangents,
	}
}
