using System;
using Game.Characters.Animators.Decoration;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Characters.Animators
{
	[Component("Animations/CharacterAnimationController/Auarora", false)]
	public class AuroraAnimationController : DecorableCharacterAnimationController, IFastAccess
	{
		private float birdFlyOutWorldPositionX;

		private string[] birdFlyOutFlyerFxTemplateNames;

		private float impactFxWorldPositionZ;

		public float BirdFlyOutWorldPositionX
		{
			set
			{
				birdFlyOutWorldPositionX = value;
			}
		}

		public string[] BirdFlyOutFlyerFxTemplateNames
		{
			set
			{
				birdFlyOutFlyerFxTemplateNames = value;
			}
		}

		public float ImpactFxWorldPositionZ
		{
			set
			{
				impactFxWorldPositionZ = value;
			}
		}

		/// <summary>
		/// Overrides visibility and IsBirdFlying only for the base call, then restores both.
		/// </summary>
		public override void StartFlyerFX(Vector3 endWorldPosition, System.Action OnClipEnd = null, System.Action<GameObject> flyerModifier = null)
		{
			bool bodyFxs = FxLogic.UseBodyFxs;
			bool visible = GameObject.Enabled;
			bool birdIsFlying = IsBirdFlying;
			// Cleanup added after any caller callback: it turns effects off and clears the bird
			// flag.
			OnClipEnd = (System.Action)Delegate.Combine(OnClipEnd, (System.Action)delegate
			{
				ActivateFxs(value: false);
				IsBirdFlying = false;
			});
			GameObject.Enabled = bodyFxs;
			// The bird flies only when there is no body flyer effect.
			IsBirdFlying = body_fx_flyer == null;
			// OnClipEnd, and with it the cleanup, is passed only while the object is visible;
			// otherwise neither runs.
			base.StartFlyerFX(endWorldPosition, GameObject.Enabled ? OnClipEnd : null, delegate(GameObject flyer)
			{
				base.ImpactFxWorldPositionOffset = new Vector3(base.ImpactFxWorldPositionOffset.X, base.ImpactFxWorldPositionOffset.Y, impactFxWorldPositionZ);
				flyer.Enabled = IsBirdFlying;
			});
			GameObject.Enabled = visible;
			IsBirdFlying = birdIsFlying;
		}

		/// <summary>
		/// Whether the bird itself flies as the flyer: so while the character has no flyer effect of
		/// its own.
		/// </summary>
		private bool IsBirdFlying { get; set; }

		/// <summary>
		/// The character's own flyer effect, the child of its model named so; null without one.
		/// </summary>
		private GameObject body_fx_flyer => GameObject.Find("body_fx_flyer", true);
	}
}
