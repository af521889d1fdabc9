namespace Game.Scripts.Powerups
{
    /// <summary>
    /// A tile as the primitive clusterizer sees it: its type letter, whether it can be removed, and
    /// its layer.
    /// </summary>
    public class ClusterNodeTile
    {
        public ClusterNodeTile(char type, bool removable, Tile tile, int layer)
        {
            Type = type;
            Removable = removable;
            Tile = tile;
            Layer = layer;
        }

        public char Type { get; }

        public bool Removable { get; }

        public Tile Tile { get; }

        public int Layer { get; }
    }
}
