using Game.Scripts;

namespace Game.DataTables
{
    public partial class TileConnectionDataTable
    {
        /// <summary>
        /// The tile's kind (its tag) with one finder rule for the kinds it may connect with; null
        /// for a kind the table does not list.
        /// </summary>
        public TileConnectionData GetConnectionDataForTile(Tile tile)
        {
            if (tile.Tag == null || !TileConnections.TryGetValue(tile.Tag, out var connection))
                return null;
            var data = new TileConnectionData();
            data.DoubleClusterFinderRules.Add(new DoubleClusterFinderRule(connection.CanConnectWith));
            return data;
        }
    }
}
