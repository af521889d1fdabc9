/*
 * Picks a PositionTransitioning whose integer range holds Movement's key count.
 */
using Ixtarex.Engine;


namespace Game.Scripts.TenLevelChallengePianoFeature
{
	[Component("Scripts/TenLevelChallenge/PositionTransitioningSelector")]
	public class PositionTransitioningSelector : ComponentSelector<PositionTransitioning>
	{

	}

}
