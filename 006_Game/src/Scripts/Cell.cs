namespace Game.Scripts
{
    /// <summary>
    /// A place of the board that may hold a tile; the board effects darken it with its tile.
    /// </summary>
    public class Cell
    {
        public Tile Tile { get; set; }

        public bool ContainsTile => Tile != null;

        public CellState State { get; set; }

        /// <summary>
        /// Set while the cell is a slot that the selected node can go to.
        /// </summary>
        public bool IsSlotTargetForSelectedNode { get; set; }

        public void DarkenInstantly()
        {
            Tile?.DarkenTile();
        }

        public void UndarkenInstantly()
        {
            Tile?.ResetDarkening();
        }
    }
}
