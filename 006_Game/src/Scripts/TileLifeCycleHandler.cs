using Ixtarex.Engine;

namespace Game.Scripts
{
    /// <summary>
    /// Ends a tile's life on the board: a tile marked removed stops running, then its object is taken
    /// out of the hierarchy.
    /// </summary>
    [Component("Scripts/TileLifeCycleHandler")]
    public class TileLifeCycleHandler : Component
    {
        public void MarkTileAsRemoved(Tile tile)
        {
            tile.Enabled = false;
        }

        public void RemoveFromHierarchy(Tile tile)
        {
            tile.GameObject?.Parent?.RemoveChild(tile.GameObject);
        }
    }
}
