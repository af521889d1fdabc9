using System.Collections.Generic;
using System.Linq;

namespace Game.Scripts
{
    /// <summary>
    /// Finds the tiles a tile makes a double cluster with: its neighbours whose tag is in the
    /// rule's layout (the tile kinds it may connect with).
    /// </summary>
    public class DoubleClusterFinderRule
    {
        private readonly List<string> layout;

        public DoubleClusterFinderRule(List<string> layout)
        {
            this.layout = layout;
        }

        public List<string> Layout() => layout;

        public static List<Tile> GetTileMatches(Tile tile, List<string> layout)
        {
            return tile.Neighbours.Where(neighbour => layout.Contains(neighbour.Tag)).ToList();
        }
    }
}
