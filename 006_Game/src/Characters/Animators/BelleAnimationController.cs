/*
 * Belle's animation controller replaces the base activation: it tags every cluster tile, hooks
 * effect shutdown to each tile's deactivation, and plays "Activate" before returning to idle.
 */
using System;
using Game.Characters.Animators.Decoration;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Characters.Animators
{
	[Component("Animations/CharacterAnimationController/Belle", false)]
	internal class BelleAnimationController : DecorableCharacterAnimationController, IFastAccess
	{
		public Vector3 FxPositionOffset
		{
			set
			{
				// One offset drives both magic effect positions.
				magicFxWorldPositionOffset = new Vector3(value.X, value.Y, value.Z);
				magicFxExecute2WorldPositionOffset = new Vector3(value.X, value.Y, value.Z);
			}
		}

		[FastAccess]
		protected override void OnSkillClusterActivated_Base(Cluster cluster)
		{
			skillCluster = cluster;
			foreach (Tile item in skillCluster.TilesInCluster)
			{
				item.LastCluster = skillCluster;
				// Delegate.Combine appends, so handlers already on the tile still run.
				item.GameObject.OnDeactivated = (ActivationDelegate)Delegate.Combine(item.GameObject.OnDeactivated, (ActivationDelegate)delegate
				{
					ActivateFxs(value: false);
				});
			}
			PlayTargetClip("Activate", null, delegate
			{
				ResetToIdle();
			});
		}
	}
}
