using Newtonsoft.Json;

namespace Game.SaveData
{
    public class TunaInboxMessage : InboxMessage
    {
        /// <summary>
        /// Keys become JSON property names, so each must be a distinct string.
        /// </summary>
        [JsonProperty("gifts")]
        public System.Collections.Generic.Dictionary<string, long> gifts;

        /// <summary>
        /// The gifts to pay, as their keys joined by '!'.
        /// </summary>
        [JsonProperty("param")]
        public string param;
    }
}
