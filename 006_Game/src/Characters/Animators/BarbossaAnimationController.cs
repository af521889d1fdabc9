/*
 * Barbossa's animation controller throws one bomb per tile of the activated cluster, each from its
 * own "Throw" clip, with an await between throws.
 */
using System.Collections.Generic;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Characters.Animators
{
	[Component("Animations/CharacterAnimationController/Barbossa", false)]
	internal class BarbossaAnimationController : CharacterAnimationController, IFastAccess
	{
		[FastAccess]
		protected override void OnSkillClusterActivated(Cluster cluster)
		{
			base.OnSkillClusterActivated(cluster);
			// The always-true predicate takes every tile of the cluster.
			ThrowBombsAsync(cluster.FindAll((Cluster _) => true));
		}

		/// <summary>
		/// Runs without the caller waiting: activation returns while the throws go on.
		/// </summary>
		[FastAccess]
		private async void ThrowBombsAsync(IEnumerable<Tile> tiles)
		{
			Log.Debug("++ Barbossa ThrowBombsAsync Start", "FastAccess");
			using (IEnumerator<Tile> enumerator = tiles.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Tile tile = enumerator.Current;
					Log.Debug(tile.GameObject.Name, "FastAccess");
					SnapObjectToBoardTile snapObjectToBoardTile = new SnapObjectToBoardTile();
					snapObjectToBoardTile.CreateTileCache();
					snapObjectToBoardTile.DisableSnapping = true;
					// Each bomb gets a fresh snapper with its tile cache built and snapping off,
					// and every tile of the target cluster.
					BarbossaBombsMotion projectileMotion = new BarbossaBombsMotion(skillClusterTarget.FindAll((Cluster _) => true), skillClusterOrigin.First().GameObject, snapObjectToBoardTile.gameObject, this.onProjectileEnd, tile);
					PlayTargetClip("Throw", delegate
					{
						// The start position is read when the clip fires, not when the motion is
						// built.
						projectileMotion.StartingPosition = projectileMotion.Source.WorldPosition + projectileMotion.SourceOffset;
						projectileMotion.Start();
					});
					await VoidAwaiter.Instance;
				}
			}
			Log.Debug("-- Barbossa ThrowBombsAsync End", "FastAccess");
		}
	}
}
