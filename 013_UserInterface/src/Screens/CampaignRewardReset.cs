using UserInterface.Components;

namespace UserInterface.Screens
{
    /// <summary>
    /// The screen that the UI root makes for the key "ii_map_reward_reset" (clip Map_Reset): a menu
    /// holding the clip registered with it.
    /// </summary>
    public class CampaignRewardReset : UIMenu
    {
    }
}
