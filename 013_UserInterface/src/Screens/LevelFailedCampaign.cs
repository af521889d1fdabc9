using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "LevelFailedCampaign" (clip LevelFailedCampaign):
    /// a menu holding the clip registered with it.
    /// </summary>
    public class LevelFailedCampaign : UIMenu
    {
    }
}
