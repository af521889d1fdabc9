using Game.DataTables;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap.Locations
{
    /// <summary>
    /// A mountain of a location: a POI with no region, whose materials are switched on and off
    /// directly.
    /// </summary>
    public class Mountain : Poi
    {
        public Mountain(string locationID, CampaignDataTable.PoiData poiData, GameObject poiNode, GameObject characterNodeObject, GameObject homelessNodeObject, GameObject notificationNodeObject)
            : base(locationID, poiData, poiNode, characterNodeObject, homelessNodeObject, notificationNodeObject)
        {
        }
    }
}
