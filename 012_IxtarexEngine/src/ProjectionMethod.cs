/*
 * The two fitting choices for a projection: stable fit or close fit.
 */
namespace Ixtarex.Engine
{
	public enum ProjectionMethod
	{
		StableFit,
		CloseFit,
	}
}
