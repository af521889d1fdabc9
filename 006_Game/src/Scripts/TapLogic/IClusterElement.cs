using Ixtarex.Engine;

namespace Game.Scripts.TapLogic
{
    /// <summary>
    /// One <see cref="Tile"/> of a <see cref="Cluster"/>, with the delay after which it is collected.
    /// </summary>
    public interface IClusterElement
    {
        /// <summary>
        /// The collection delay. A zero or negative value means the cluster's own delay.
        /// </summary>
        Time CollectionDelay { get; set; }

        /// <summary>
        /// The tile to collect.
        /// </summary>
        Tile Tile { get; }

        /// <summary>
        /// If true, the tile's collection is highlighted.
        /// </summary>
        bool ShowHighlight { get; }
    }
}
