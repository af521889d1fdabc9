/*
 * An inbox message read from JSON that names a data center and a Switch, Reset or Invalid action
 * on it, and carries mail text plus a gift given by id, data id, type and amount.
 */
using Newtonsoft.Json;

namespace Game.SaveData
{
    public class DataCenterMessage : InboxMessage
    {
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

        /// <summary>
        /// The mail's text and the gift it carries, paid when the player claims the message.
        /// </summary>
        [JsonProperty("mail")]
        public string mail;
        [JsonProperty("gift_id")]
        public string GiftID;
        [JsonProperty("data_id")]
        public string DataID;
        [JsonProperty("gift_type")]
        public Game.Scripts.GiftTypes type;
        [JsonProperty("amount")]
        public long amount;

        /// <summary>
        /// JsonIgnore keeps Immediate out of the JSON, and every instance of this message returns
        /// true for it.
        /// </summary>
        [JsonIgnore]
        public override bool Immediate { get; } = true;

        public DataCenterMessage()
        {
        }
    }
}
