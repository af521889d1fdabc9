using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_campaign_no_crowns" (clip
    /// Campaign_Card_NoCrowns): a menu holding the clip registered with it.
    /// </summary>
    public class CampaignCardNoCrowns : UIMenu
    {
    }
}
