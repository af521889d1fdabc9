/*
 * Picks a ScaleTransitioning whose integer range holds Movement's key count.
 */
using Ixtarex.Engine;


namespace Game.Scripts.TenLevelChallengePianoFeature
{
	[Component("Scripts/TenLevelChallenge/ScaleTransitioningSelector")]
	public class ScaleTransitioningSelector : ComponentSelector<ScaleTransitioning>
	{

	}

}
