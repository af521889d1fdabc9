
namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The stages a game restart goes through.
    /// </summary>
    public static class RestartGameMessage
    {
        public enum State
        {
            Started,
            SaveFilesProcessed,
        }
    }
}
