
namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The log categories of a campaign location switch.
    /// </summary>
    public static class CampaignSwitchLogs
    {
        public const string map = "CampaignSwitch.Map";
    }
}
