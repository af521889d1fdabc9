
namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The sound actions the map asks its actors for, by name.
    /// </summary>
    public static class VCSActionTypes
    {
        public enum EnumAction
        {
            PLAY,
            STOP,
        }
    }
}
