using Newtonsoft.Json;

namespace Game.SaveData
{
    public class DataCenterMessage : InboxMessage
    {
        /// <summary>
        /// Json.NET writes enums as numbers by default, so member order is part of the saved
        /// format.
        /// </summary>
        public enum DataCenterMessageAction
        {
            Switch,
            Reset,
            Invalid,
        }

        [JsonProperty("dataCenterName")]
        public string dataCenterName;

        [JsonProperty("action")]
        public DataCenterMessageAction action;

        [JsonIgnore]
        public override bool Immediate { get; } = true;

        public DataCenterMessage()
        {
        }
    }
}
