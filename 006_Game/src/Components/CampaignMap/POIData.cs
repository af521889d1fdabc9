using Game.DataTables;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// A plain POI, neither facility nor workshop.
    /// </summary>
    public class POIData : CampaignDataTable.PoiData
    {
    }
}
