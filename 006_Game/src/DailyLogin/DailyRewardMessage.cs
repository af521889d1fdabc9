using Game.Online;

namespace Game.DailyLogin
{
    /// <summary>
    /// The server's message that a daily login reward is due; the reward itself is the one
    /// pushed to the daily login component.
    /// </summary>
    public class DailyRewardMessage : NetworkMessage
    {
    }
}
