/*
 * Angel's animation controller: setters fill the top and bottom magic effect offsets, and skill
 * activation hides the first tile's object after the base handling.
 */
using System.Linq;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Characters.Animators
{
	[Component("Animations/CharacterAnimationController/Angel", false)]
	public class AngelAnimationController : CharacterAnimationController, IFastAccess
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
			// This runs after base; First() throws on a cluster with no tiles.
			skillCluster.TilesInCluster.First().GameObject.Enabled = false;
		}
	}
}
