/*
 * Holds one play-time count, a long that starts at zero seconds.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Game.SaveData
{
    public class PlayTimeSaveData : BaseSaveData
    {
        public long PlayTimeSeconds { get; set; } = 0;
    }
}
