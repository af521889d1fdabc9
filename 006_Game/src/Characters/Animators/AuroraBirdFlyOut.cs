/*
 * Starts Aurora's bird fly-out: plays the "Intro" clip, whose callback switches the effects on,
 * and passes OnClipEnd through.
 */
using System;
using Ixtarex.Engine;

namespace Game.Characters.Animators
{
	public class AuroraBirdFlyOut
	{
		private readonly AuroraAnimationController auroraAnimationController;

		public AuroraBirdFlyOut(AuroraAnimationController auroraAnimationController)
		{
			this.auroraAnimationController = auroraAnimationController;
		}

		public void StartFlyerFxBirdFlyOut(Vector3 startWorldPosition, Action OnClipEnd)
		{
			auroraAnimationController.PlayTargetClip("Intro", delegate
			{
				auroraAnimationController.ActivateFxs(value: true);
			}, OnClipEnd);
			// Places the character one body height below zero, so a height of 2 gives Y −2, at Z
			// 3.
			auroraAnimationController.gameObject.WorldPosition = new Vector3(startWorldPosition.X, 0f - auroraAnimationController.gameObject.Height, 3f);
		}
	}
}
