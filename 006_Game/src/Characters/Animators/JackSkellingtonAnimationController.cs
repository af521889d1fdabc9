/*
 * Casts a skill on each tile of an activated cluster. Frozen tiles get a magic cast from the
 * character, offset up or down by the tile's last row, and the cast's callback hands back a hit
 * VFX object. Other tiles get a flyer sent toward them and are queued in currentTargetTiles. When
 * a hit VFX arrives, its Target node waits FlyDuration + 1, digs a hole for every queued tile and
 * empties the queue. The stored VFX is destroyed when the magic completes.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Characters.Animators
{
	[Ixtarex.Engine.ComponentAttribute("Animations/CharacterAnimationController/JackSkellington", false)]
	public class JackSkellingtonAnimationController : Decoration.DecorableCharacterAnimationController
	{
		public Vector3 MagicOffsetTop { set; private get; }
		public Vector3 MagicOffsetBottom { set; private get; }

		public GameObject TargetNode { set; private get; }

		private readonly List<Tile> currentTargetTiles = new List<Tile>();

		private GameObject vfxGameObject;

		public string FlyerTemplate { set; private get; }

		public Time FlyDuration { set; private get; }
		
		protected override void OnSkillClusterActivated_Base(Cluster cluster)
		{
			cluster.TilesInCluster.ForEach(tile =>
			{
				// The last row picks the offset: row 0 uses MagicOffsetTop, and any other row uses
				// MagicOffsetBottom.
				if (tile.State.FreezeCountdown > 0)
				{
					JackSkellingtonUtils.CastMagicOnFrozenTile(
						this.GameObject, "JackSkellington_Dirty",
						this.GameObject.WorldPosition + (tile.Rows[tile.Rows.Count - 1] == 0 ? this.MagicOffsetTop : this.MagicOffsetBottom),
						tile.State.TileRoot.WorldRotation, cluster.Row, tile.Rows[tile.Rows.Count - 1],
						this.CreateTileHitVfx, this.OnSkillOverTotally);

					// This depends on CreateTileHitVfx having already stored vfxGameObject.
					this.vfxGameObject.ParticleSystem.Start(1.5);
				}
				else
				{
					JackSkellingtonUtils.CastMagicOnNonFrozenTile(
						this.GameObject, tile.State.TileRoot.WorldPosition,
						cluster.Column / this.GameObject.Scene.findGroupGameObject("Levels").ChildCount, this.FlyerTemplate,
						FlyDuration);

					// Queued tiles wait here until a hit VFX timer fires; the flyer cast by itself
					// does not empty this list.
					currentTargetTiles.Add(tile);
				}
			});
		}

		private void CreateTileHitVfx(GameObject vfxGameObject)
		{
			this.vfxGameObject = vfxGameObject;
			var sleigh = vfxGameObject.Find("Sleigh");
			sleigh.ParticleSystem.Stop();
			this.TargetNode = sleigh.GetChild("Target");
			// Waiting one longer than FlyDuration gives the flyers their full flight time before
			// the holes appear.
			this.TargetNode.Begin<WaitMethod>(FlyDuration + 1, beh =>
			{
				currentTargetTiles.ForAll(tile =>
				{
					JackSkellingtonUtils.CreateDigInHole(this.GameObject, WorldMapController.UI.Sleigh + tile.State.Zone.Sprite.Path, vfxGameObject.Parent,
                        this.TargetNode.WorldPosition, tile.State.TileRoot.WorldPosition); 
				});
				// Clearing after the loop stops a later VFX timer from digging the same tiles
				// again.
				currentTargetTiles.Clear();
			}, null);
		}

		private void OnSkillOverTotally()
		{
			// Does nothing if no hit VFX was ever stored.
			this.vfxGameObject?.Destroy();
		}
	}
}
