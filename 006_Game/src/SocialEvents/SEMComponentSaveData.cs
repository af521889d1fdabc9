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

        private Dictionary<string, SocialEvent> offlineEvents;

        /// <summary>
        /// Saved under the JSON name "ActiveEvents"; renaming it stops existing saves from loading.
        /// </summary>
        [JsonProperty("ActiveEvents")]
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
    }
}
