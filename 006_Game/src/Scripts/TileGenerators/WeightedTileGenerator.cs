using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game.Scripts.TileGenerators
{
    /// <summary>
    /// Generates the tiles a spawner drops, picked by their weights.
    /// </summary>
    public class WeightedTileGenerator : Component
    {
        private readonly List<KeyValuePair<string, int>> possibleTiles = new List<KeyValuePair<string, int>>();

        public WeightedTileGenerator()
        {
        }

        /// <summary>
        /// A generator picking among the given tile types, each with its weight.
        /// </summary>
        public WeightedTileGenerator(IEnumerable<KeyValuePair<string, int>> possibleTiles)
        {
            this.possibleTiles.AddRange(possibleTiles);
        }

        /// <summary>
        /// The tile types it picks from, with their weights.
        /// </summary>
        public IEnumerable<KeyValuePair<string, int>> GetPossibleTiles() => possibleTiles;
    }
}
