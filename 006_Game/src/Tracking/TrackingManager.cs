using System.Collections.Generic;
using System.Linq;

namespace Game.Tracking
{
    /// <summary>
    /// Reports the game's tracking events to the analytics service.
    /// </summary>
    public class TrackingManager
    {
        /// <summary>
        /// Reports one event: its path, then its parameters as name=value.
        /// </summary>
        public static void Track(string uri, Dictionary<string, object> parameters)
        {
            Analytics.Instance.Log(uri + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)), Analytics.LogCategory.System);
        }
    }
}
