using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_celebration" (clip Campaign_Celebration): a
    /// menu holding the clip registered with it.
    /// </summary>
    public class CampaignLevelCompletedWithoutRewards : UIMenu
    {
    }
}
