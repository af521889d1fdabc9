/*
 * Static send methods for milestone claims and event state checks. Both bodies are empty, so
 * calling them has no effect.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.SocialEvents
{
    public static class NetworkMessager
    {
        public static void SendClaimMilestone(string eventId, int milestoneIndex, int rewardGroupIndex = 0)
        {
        }

        public static void SendEventCheckState(string eventId, string state)
        {
        }

    }
}
