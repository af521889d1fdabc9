/*
 * Picks AnimationSequence components by integer ranges through the inherited ComponentSelector
 * lookup.
 */
using Ixtarex.Engine;


namespace Game.Scripts.TenLevelChallengePianoFeature
{
	[Component("Scripts/TenLevelChallenge/AnimationSequenceSelector")]
	public class AnimationSequenceSelector : ComponentSelector<AnimationSequence>
	{

	}
}
