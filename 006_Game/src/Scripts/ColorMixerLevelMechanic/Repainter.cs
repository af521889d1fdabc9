/*
 * Repaints colored tiles to `BallColor` by flying an effect to each one. Input stays blocked from
 * the first repaint until the tile stack is empty. The first `Repaint` call blocks input and
 * launches flyers at the first `TargetBallCount` tiles. Each later call launches one more flyer at
 * the stack's top tile. Each landing repaints its tile, spawns an impact effect tinted through
 * `Mix` and pops the stack. The last pop frees input.
 */
using System;
using System.Linq;

using Ixtarex.Engine;
using Ixtarex.Util;

using Game.Utils;
using Game.Animation;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    [Component("Scripts/LevelMechanics/ColorMixer/Repainter", false)]
    public class Repainter : Component
    {
		public BallColorUtils.BallColor BallColor { get; set; }

		public uint TargetBallCount { private get; set; }

		public Animation.FlyerAnimator.FlyerParameters FlyerParameters { private get; set; }

		public string ImpactVfxTemplateName { private get; set; }

		/// <summary>
		/// Counts accepted `Repaint` calls, not landed flyers.
		/// </summary>
		private int currentRepaintsCount = 0;

        private BallRepainter ballRepainter;
		private InputBlocker inputBlocker;

		[Verb("Repaint")]
        public void Repaint()
		{
			// With `TargetBallCount` 3, calls one to three run and raise the count to 3, and a
			// fourth call returns here.
			if (this.currentRepaintsCount >= this.TargetBallCount)
			{
				return;
			}

			if (this.currentRepaintsCount == 0)
			{
				this.OnStartingRepaint();
				this.StartFlyers();
			}
			else
			{
				var coloredTile = this.ballRepainter.ColoredTileStack.Peek();
				this.StartFlyer(coloredTile);
			}

			this.currentRepaintsCount++;
		}

		private void StartFlyers()
		{
			for (int i = 0; i < this.TargetBallCount; ++i)
			{
				// Takes tiles in the order the stack's `ElementAt` yields them, so the stack needs
				// at least `TargetBallCount` entries.
				this.StartFlyer(this.ballRepainter.ColoredTileStack.ElementAt(i));
			}
		}

		private void StartFlyer(Tile targetTile)
		{
			Animation.FlyerAnimator.FlyerAnimator.StartFlyer(this.FlyerParameters, targetTile.GameObject, () => this.OnRepaintFlyerEnd(targetTile));
		}

		private void OnRepaintFlyerEnd(Tile targetTile)
		{
			this.RepaintTile(targetTile);

			this.CreateImpactVfx(targetTile.GameObject.WorldPosition, (go) => this.UpdateGameObjectBallColor(go));

			// Pops after the repaint and effect so the tile stays reachable while it is handled.
			this.ballRepainter.ColoredTileStack.Pop();

			if (this.ballRepainter.ColoredTileStack.Count == 0)
				this.OnFinishingRepaint();
		}

		private void RepaintTile(Tile tile)
		{
			tile.ColorComponent.TileType = this.BallColor;
			// The decoration colour is derived from the tile's own `Color` through a ball-colour
			// round trip.
			if (tile.ColorComponent.Decoration != null)
				tile.ColorComponent.Decoration.Color = BallColorUtils.BallColorToUnityColor(BallColorUtils.ColorToBallColor(tile.ColorComponent.Color));

			// Flags the tile's parent mesh as updated so the renderer picks up the new colour.
			Renderer.Instance.SetUpdated(tile.ColorComponent.ParentMeshComponent);
		}

		private void CreateImpactVfx(Vector3 worldPosition, Action<GameObject> modifier)
		{
			if (string.IsNullOrEmpty(this.ImpactVfxTemplateName))
				return;
			
			// The effect is parented under a child named "Vfxs" of the object named "Level", so
			// both must exist.
			var level = GameObject.Find("Level");
			var vfxTransform = level.transform.Find("Vfxs");
			var impactVfx = ResourceManager.InstantiateScene(this.ImpactVfxTemplateName, vfxTransform);
			impactVfx.gameObject.transform.Position = worldPosition;

			if (modifier != null)
				modifier(impactVfx);
		}

		private void UpdateGameObjectBallColor(GameObject gameObject)
		{
			// The effect template must carry a `Mix` component, or this dereferences null.
			var mixerComp = gameObject.GetComponent<Mix>();
			mixerComp.BallColor = this.BallColor;
		}

		private void OnStartingRepaint()
		{
			this.inputBlocker = new InputBlocker { BlockerId = GameObject.Name };
			this.inputBlocker.BlockInput();
		}

		private void OnFinishingRepaint()
		{
			// Clearing the field is what makes `IsRepainting` turn false.
			this.inputBlocker?.FreeInput();
			this.inputBlocker = null;
		}

		/// <summary>
		/// Full once every repaint the target count allows has started.
		/// </summary>
		public bool IsFull => this.currentRepaintsCount >= this.TargetBallCount;

		/// <summary>
		/// True from the first repaint until the last flyer has landed (input is blocked meanwhile).
		/// </summary>
		public bool IsRepainting => this.inputBlocker != null;
	}
}
