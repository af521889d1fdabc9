namespace Game.Scripts.Powerups
{
    /// <summary>
    /// A tile as the primitive clusterizer sees it: its type letter, whether it can be removed, and
    /// its layer.
    /// </summary>
    public record ClusterNodeTile(char Type, bool Removable, Tile Tile, int Layer);
}
