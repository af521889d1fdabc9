namespace Game.Scripts
{
    using Game.Scripts.Stages;
    using Ixtarex.Engine;
    using System;
    using System.Reactive.Linq;
    using Game.Components;

    /// <summary>
    /// A component that can spawn a prefab and replace the tile the component is attached to with it.
    /// </summary>
    /// <seealso cref="Ixtarex.Engine.Component" />
    public class TileReplacer : DelayedComponent
    {
        /// <summary>
        /// The file name of the GameObject that will be spawned when replacing.
        /// </summary>
        private string replaceVfxTemplateFileName;

        /// <summary>
        /// VFX game object
        /// </summary>
        private GameObject vfx;

        public string ReplaceVfxTemplateFileName { set => replaceVfxTemplateFileName = value; }

        /// <summary>
        /// Replaces the tile this component is attached to with the prefab this component represents by reparenting the prefab
        /// to the tile and undoing the reparenting afterwards.
        /// </summary>
        public void ReplaceWithSpawnableGameObject()
        {
            // In delayed mode only the VFX is attached now; the special gem is made in
            // OnDelayEnded.
            if (IsDelayedReplacementEnabled)
            {
                CreateVfx();
            }
            else
            {
                Stage stage = (Stage)Parent.GetParent(typeof(Stage));
                // In immediate mode the template is created as a Tile and swapped in at once.
                Tile replaceVfxTile = stage.CreateChild(replaceVfxTemplateFileName) as Tile;

                ReplaceTargetWith(replaceVfxTile);
            }
        }

        protected override void OnDelayEnded()
        {
            GameLogic gameLogic = Find.First<GameLogic>();
            GameData.Board board = gameLogic.Board;
            // The grid position is captured before the VFX tile is disposed; the completion
            // callback uses these copies.
            int x,y,z;

            x = this.Parent.XGridPosition;
            y = this.Parent.YGridPosition;
            z = this.Parent.ZGridPosition;

            // vfx must have been set by CreateVfx before the delay ends.
            var replaceVfxTileGo = vfx.GetParent(typeof(Tile)) as GameObject;
            (Disposer.DisposableGameObject(replaceVfxTileGo)).Subscribe(_ => Log.Debug("Item with id destroied"),() =>
            {
                // The special gem is created only when disposal of the VFX tile completes.
                BoardUtils.CreateSpecialGemFromMove(x, y, z,Parent as Tile);
                
                STile tile = board.Get(x, y, z);
                // If the cell is empty after creation, nothing is added to the swap pair.
                if (tile != null)
                {
                    gameLogic.m_LetterSwapLogic.AddCreatedSpecialToSwapPair(tile);
                    tile.PrepareToSwap();
                }
            });
        }

        private void CreateVfx()
        {
            // A disabled component creates no VFX, which leaves vfx unset for OnDelayEnded.
            if (enabled)
            {
                Stage stage = (Stage)Parent.GetParent(typeof(Stage));

                GameObject attachVfxTile = stage.CreateChild(replaceVfxTemplateFileName, true) as Tile;

                ChildVfxTo(attachVfxTile);
            }
        }

        /// <summary>
        /// Replaces the tile this component is attached to with the given tile. Reparents already placed components.
        /// </summary>
        private void ReplaceTargetWith(Tile newTile)
        {
            this.Parent.ReplaceWithTile(newTile, true);
        }

        private void ChildVfxTo(GameObject parent)
        {
            vfx = Parent.CreateChild(parent as Tile).GameObject;
        }
    }
}
