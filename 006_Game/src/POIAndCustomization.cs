using Game.DataTables;

namespace Game
{
    public class POIAndCustomization
    {
        public CampaignDataTable.PoiData POI { get; }
        public int CustomizationIndex { get; }
        public bool ComingSoonPlaceholder { get; }

        /// <summary>
        /// Index 0 is the POI itself; 1 and 2 are its customizations.
        /// </summary>
        public bool IsMain => CustomizationIndex == 0;

        /// <summary>
        /// CustomizationIndex must be a valid index into the POI's combined arrays.
        /// </summary>
        public string NarrativeID => POI.CustomizationNarratives[CustomizationIndex];

        public string CharacterID => POI.CustomizationCharacters[CustomizationIndex];

        public string CustomizationPrice => POI.CustomizationPrices[CustomizationIndex];

        public POIAndCustomization(CampaignDataTable.PoiData poi, int customizationIndex, bool comingSoonPlaceholder = false)
        {
            POI = poi;
            CustomizationIndex = customizationIndex;
            ComingSoonPlaceholder = comingSoonPlaceholder;
        }
    }
}
