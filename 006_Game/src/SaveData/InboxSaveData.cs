/*
 * Stores two inbox lists whose items are read and written by InboxMessageConverter, and defines
 * the fields of a message along with their JSON keys.
 */
using System.Collections.Generic;
using Game.Utils.JsonConverters;
using Newtonsoft.Json;

namespace Game.SaveData
{
    /// <summary>
    /// User and system messages are stored in separate lists under "user" and "system"; each
    /// message is read back as the kind its fields show.
    /// </summary>
    public class InboxSaveData : BaseSaveData
    {
        /// <summary>
        /// ItemConverterType applies the converter to each element of the list, not to the list
        /// itself.
        /// </summary>
        [JsonProperty("user", ItemConverterType = typeof(InboxMessageConverter))]
        public List<InboxMessage> UserInbox { set; private get; }

        [JsonProperty("system", ItemConverterType = typeof(InboxMessageConverter))]
        public List<InboxMessage> SystemInbox { set; private get; }
    }

    /// <summary>
    /// One inbox message. It holds the sender's fed_id, display name and avatar, then the message's
    /// id, text, creation number, type and its mandatory, processed and unclaimed flags.
    /// </summary>
    public class InboxMessage
    {
        [JsonProperty("fed_id")]
        public string senderFedId;
        [JsonProperty("display_name")]
        public string displayName;
        [JsonProperty("avatar")]
        public string avatar;

        [JsonProperty("id")]
        public string id;
        [JsonProperty("message")]
        public string message;
        [JsonProperty("created")]
        public long created;
        [JsonProperty("mandatory")]
        public bool mandatory;
        [JsonProperty("processed")]
        public bool processed;
        [JsonProperty("type")]
        public InboxMessageType msgType;
        [JsonProperty("unclaimed")]
        public bool unclaimed;

        /// <summary>
        /// Left out of JSON. In this class it always gives false, because the readonly immediate
        /// field has no initializer and no constructor sets it; derived message types can override
        /// it.
        /// </summary>
        [JsonIgnore]
        public virtual bool Immediate => immediate;

        private readonly bool immediate;
    }
}
