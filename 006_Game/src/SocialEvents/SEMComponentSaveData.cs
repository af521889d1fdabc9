using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Game.SaveData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.SocialEvents
{
    public class SEMComponentSaveData : BaseSaveData
    {
        public SEMComponentSaveData()
        {
        }

        private Dictionary<string, SocialEvent> offlineEvents = new Dictionary<string, SocialEvent>();

        /// <summary>
        /// Saved under the JSON name "ActiveEvents"; renaming it stops existing saves from loading.
        /// Each is read back as the event class its Type names.
        /// </summary>
        [JsonProperty("ActiveEvents", ItemConverterType = typeof(Game.Utils.JsonConverters.SocialEventConverter))]
        public Dictionary<string, SocialEvent> OfflineEvents
        {
            get => offlineEvents;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Keeps only email sign-up events on assignment. Where throws
                // ArgumentNullException on a null value.
                offlineEvents = value.Where(kvp => kvp.Value.EventType == "NextDayEmailSignUpMailBox" || kvp.Value.EventType == "NextDayEmailSignUpPopup").ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            }
        }

        /// <summary>
        /// How long a next-day event may have run to be removed, as a TimeSpan text ("1.00:00:00").
        /// </summary>
        [JsonProperty]
        public string NextDayEventHandle { get; set; }

        /// <summary>
        /// The server's last list of events, by id.
        /// </summary>
        [JsonProperty]
        public JToken ServerEvents { get; set; }

        /// <summary>
        /// Each rewarding's saved progress as JSON, by its key.
        /// </summary>
        [JsonProperty]
        public Dictionary<string, string> SavedPlayerData { get; } = new Dictionary<string, string>();

        /// <summary>
        /// How often the data changed, as the player's save counts it.
        /// </summary>
        [JsonProperty]
        public long DirtinessCounter { get; private set; }

        public void MarkDirty() => DirtinessCounter++;
    }
}
