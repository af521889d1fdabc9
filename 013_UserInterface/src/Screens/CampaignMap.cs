using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_campaign_map" (clip Campaign): a menu holding
    /// the clip registered with it.
    /// </summary>
    public class CampaignMap : UIMenu
    {
    }
}
