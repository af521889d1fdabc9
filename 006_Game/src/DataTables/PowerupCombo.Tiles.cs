using Game.Scripts;
using Game.Scripts.Powerups;

namespace Game.DataTables
{
    public partial class PowerupCombo
    {
        /// <summary>
        /// The tile is one of the combo's powerups.
        /// </summary>
        public bool CheckCombo(TileConnectors tileConnectors, Tile tile)
        {
            return Ids.Contains(tile.Tag);
        }
    }
}
