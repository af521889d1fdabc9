/*
 * Color space of source data, either linear or gamma.
 */
namespace Ixtarex.Engine
{
	public enum SourceColorSpace
	{
		Linear,
		Gamma,
	}
}
