using System.Collections.Generic;
using Game.DataTables;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// A facility POI: its background movies by culture name, played at the volume given.
    /// </summary>
    public class FacilityData : CampaignDataTable.PoiData
    {
        public Dictionary<string, string> BackgroundMovies { get; set; }

        public float MovieVolumeInDB { get; set; }
    }
}
