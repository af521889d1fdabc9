using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;
using System.ComponentModel;

namespace Game.Scripts.TapLogic
{
    /// <summary>
    /// Base for components that build clusters. The Config properties below are grouped under that
    /// category in the inspector.
    /// </summary>
    public abstract class ClusterProviderBase : Component, IFastAccess
    {
        [Category("Config")]
        public abstract ClusterProviderType ProviderType { get; }

        /// <summary>
        /// The picker is limited to *.tx files.
        /// </summary>
        [Category("Config")]
        [FileName("All", "*.tx")]
        public string ReplaceTilesTo { set; get; }

        [Category("Config")]
        [Description("Delay between tile collections in the cluster. The delay is based on distance. The distance unit is the tile size.")]
        public Time ClusterDelay { set; get; }

        /// <summary>
        /// Applies once, before the first tile is collected. ClusterDelay then spaces the later
        /// collections by distance.
        /// </summary>
        [Category("Config")]
        [Description("Initial delay, before the first tile gets collected.")]
        public Time InitialDelay { set; get; }

        /// <summary>
        /// Gets the affected <see cref="Tile"/>s.
        /// </summary>
        /// <returns>
        /// The affected <see cref="Tile"/>s.
        /// </returns>
        public abstract IEnumerable<Tile> GetAffectedTiles();

        /// <summary>
        /// Gets the type of ending action to perform when the given tile gets collected.
        /// </summary>
        /// <param name="tile">The tile to get the action for</param>
        /// <returns>The <see cref="EndingAction"/> of the tile.</returns>
        public abstract EndingAction GetActionOnEnd(Tile tile);

        /// <summary>
        /// Called when at least a <see cref="Tile"/> is replaced.
        /// </summary>
        /// <param name="replacedTo"></param>
        public virtual void OnTileReplaced(Tile replacedTo) { }

        #region Fast access stuff
        /// <summary>
        /// Fast-access writes are ignored for this component.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value) { }
        #endregion
    }
}
