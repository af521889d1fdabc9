/*
 * Alien's animation controller: setters fill the left and right magic effect offsets, and the base
 * activation step is replaced rather than extended.
 */
using Game.Characters.Animators.Decoration;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Characters.Animators
{
	[Component("Animations/CharacterAnimationController/Alien", false)]
	public class AlienAnimationController : DecorableCharacterAnimationController, IFastAccess
	{
		public Vector3 MagicOffsetLeft
		{
			set
			{
				magicFxWorldPositionOffset = new Vector3(value.X, value.Y, value.Z);
			}
		}

		public Vector3 MagicOffsetRight
		{
			set
			{
				magicFxExecute2WorldPositionOffset = new Vector3(value.X, value.Y, value.Z);
			}
		}

		[FastAccess]
		protected override void OnSkillClusterActivated_Base(Cluster cluster)
		{
			// Base is not called, so activation only keeps the cluster and tags its first tile.
			skillCluster = cluster;
			Tile tile = cluster.FirstTile;
			tile.LastCluster = cluster;
		}
	}
}
