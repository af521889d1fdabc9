using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_map_reward_new" (clip Map_Reward_1012): a menu
    /// holding the clip registered with it.
    /// </summary>
    public class CampaignRewardContinue1012 : UIMenu
    {
    }
}
