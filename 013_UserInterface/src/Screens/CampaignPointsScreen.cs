using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_inventory_campaignwon" (clip
    /// CampaignPointsScreen): a menu holding the clip registered with it.
    /// </summary>
    public class CampaignPointsScreen : UIMenu
    {
    }
}
