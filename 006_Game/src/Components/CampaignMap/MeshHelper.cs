using Game.Components.CampaignMap.Locations;

namespace Game.Components.CampaignMap
{
    public static class MeshHelper
    {
        /// <summary>
        /// The name of a POI prop's customization in a state, as "prop_Active".
        /// </summary>
        public static string GetCustomizationNameForState(string propState, Poi.ActiveState state)
        {
            return $"{propState}_{state}";
        }
    }
}
