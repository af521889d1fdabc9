/*
 * Importance levels for visibility ray casts: high, medium and low.
 */
namespace Ixtarex.Engine
{
	public enum VisibilityRayCastImportance
	{
		High,
		Medium,
		Low
	}
}
