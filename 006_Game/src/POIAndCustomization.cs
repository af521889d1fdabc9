using Game.DataTables;

namespace Game
{
    public class POIAndCustomization
    {
        public CampaignDataTable.PoiData POI { get; }
        public int CustomizationIndex { get; }
        public bool ComingSoonPlaceholder { get; }

        /// <summary>
        /// &amp;&amp; binds tighter than ||. A main POI is main at index 0; any other POI is main
        /// at index Customizations.Count, one past its last customization.
        /// </summary>
        public bool IsMain =>
            POI.IsMain && CustomizationIndex == 0 || !POI.IsMain && CustomizationIndex == POI.Customizations.Count;

        /// <summary>
        /// When not main, CustomizationIndex must be a valid index into Customizations.
        /// </summary>
        public string NarrativeID =>
            IsMain ? POI.MainMcNarrativeId : POI.Customizations[CustomizationIndex].CustomMcNarrativeId;

        public string CharacterID =>
            IsMain ? POI.McId : POI.Customizations[CustomizationIndex].CustomMcIds[POI.McDefaultIndex];

        public string CustomizationPrice =>
            IsMain ? POI.MainPrice : POI.Customizations[CustomizationIndex].CustomPrice;

        public POIAndCustomization(CampaignDataTable.PoiData poi, int customizationIndex, bool comingSoonPlaceholder = false)
        {
            POI = poi;
            CustomizationIndex = customizationIndex;
            ComingSoonPlaceholder = comingSoonPlaceholder;
        }
    }
}
