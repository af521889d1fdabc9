using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_level_list_campaign_end" (clip
    /// LevelList_CampaignEnd): a menu holding the clip registered with it.
    /// </summary>
    public class LevelListCampaignEnd : UIMenu
    {
    }
}
