/*
 * Abu's animation controller: setters copy magic effect offsets into the inherited fields, and
 * skill activation extends the base handling by tagging the cluster's first tile.
 */
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Characters.Animators
{
	[Component("Animations/CharacterAnimationController/Abu", false)]
	public class AbuAnimationController : CharacterAnimationController, IFastAccess
	{
		public Vector3 MagicOffsetTop
		{
			set
			{
				magicFxWorldPositionOffset = new Vector3(value.X, value.Y, value.Z);
			}
		}

		public Vector3 MagicOffsetBottom
		{
			set
			{
				magicFxExecute2WorldPositionOffset = new Vector3(value.X, value.Y, value.Z);
			}
		}

		[FastAccess]
		protected override void OnSkillClusterActivated(Cluster cluster)
		{
			base.OnSkillClusterActivated(cluster);
			// A first tile without a game object is left untagged.
			if (cluster.FirstTile.GameObject != null)
			{
				cluster.FirstTile.LastCluster = cluster;
			}
		}
	}
}
