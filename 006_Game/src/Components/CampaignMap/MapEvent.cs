using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// An event shown on the map at a tile.
    /// </summary>
    public class MapEvent
    {
        public GameObject MapTile { get; set; }
    }
}
