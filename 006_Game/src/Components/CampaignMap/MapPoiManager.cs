using System.Collections.Generic;
using System.Linq;
using Game.Components.CampaignMap.Locations;
using Game.DataTables;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The campaign's POIs on the map, the main POI of each character, and the coins the POIs earn.
    /// </summary>
    public class MapPoiManager : Component
    {
        public static MapPoiManager Instance => Find.First<MapPoiManager>();

        public static int CampaignRevenueCoins { get; set; }

        public bool IsCoinFlyOverRunning { get; set; }

        public PoiList CampaignPoiList { get; } = new PoiList();

        public Dictionary<CharacterData, Poi> MainPoiOfCharacters { get; } = new Dictionary<CharacterData, Poi>();

        /// <summary>
        /// The POI of the narrative; null when none has it.
        /// </summary>
        public Poi GetPoiFromPointOfInterestList(string narrativeId)
        {
            return CampaignPoiList.Items.FirstOrDefault(poi => poi.POIData?.Narrative == narrativeId);
        }

        public class PoiList
        {
            public List<Poi> Items { get; } = new List<Poi>();
        }
    }
}
