using Ixtarex.Engine;

namespace Game.Scripts.TapLogic
{
    /// <inheritdoc />
    /// <summary>
    /// A simple container for <see cref="T:Game.Scripts.TapLogic.IClusterElement" />s
    /// inside a <see cref="T:Game.Scripts.TapLogic.Cluster" />.
    /// </summary>
    public class ClusterElement : IClusterElement
    {
        /// <summary>
        /// Gets or sets the collection delay. A zero or negative value means it will
        /// use the <see cref="P:Game.Scripts.TapLogic.Cluster.ClusterDelay" />.
        /// </summary>
        /// <value>
        /// The collection delay.
        /// </value>
        public Time CollectionDelay { set; get; }

        /// <summary>
        /// The <see cref="P:Game.Scripts.TapLogic.IClusterElement.Tile" />.
        /// </summary>
        /// <value>
        /// The <see cref="P:Game.Scripts.TapLogic.IClusterElement.Tile" />.
        /// </value>
        public Tile Tile { set; get; }

        /// <summary>
        /// If true, the <see cref="P:Game.Scripts.TapLogic.IClusterElement.Tile" /> collection will be highlighted.
        /// </summary>
        /// <value>
        /// <c>true</c> if [show highlight]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowHighlight { set; get; }

        /// <summary>
        /// New type of tile at the end of the collection. If null,
        /// then the Tile will be removed from its place.
        /// </summary>
        /// <value>
        /// The replace to type.
        /// </value>
        public string ReplaceTo { set; get; }

        /// <summary>
        /// Gets or sets the action to be executed at the end of the collection.
        /// </summary>
        /// <value>
        /// The action to be executed at the end of the collection.
        /// </value>
        public EndingAction ActionOnEnd { set; get; }

        /// <summary>
        /// The element's object (its tile's) and no second item.
        /// </summary>
        public (GameObject, object) Data => (Tile?.GameObject, null);
    }
}
