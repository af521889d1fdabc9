/*
 * A weighted tile generator with a UseCachedTileData switch and a queue of item data. Both
 * constructors pass straight to the base class, and writes made through IFastAccess are dropped.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.DataTables;
using System.Collections.Generic;

namespace Game.Scripts.TileGenerators
{
    public class CachedWeightedTileGenerator : WeightedTileGenerator, IFastAccess
    {
        #region Public Members
        /// <summary>
        /// Callers can only set this switch; only code inside the class can read it.
        /// </summary>
        public bool UseCachedTileData { private get; set; }
        #endregion

        public CachedWeightedTileGenerator()
        {
        }

        public CachedWeightedTileGenerator(KeyValuePair<string, int>[] possibleTiles) : base(possibleTiles)
        {
        }

        #region Private Members
        private readonly Queue<ItemData> cachedTileDatas = new Queue<ItemData>();
        #endregion

        #region Fast access stuff
        /// <summary>
        /// Fast-access writes are ignored for this generator.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value) { }
        #endregion
    }
}
