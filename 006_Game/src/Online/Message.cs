/*
 * Attachment and Payload are write-only shapes whose JsonProperty names set the lowercase keys of
 * the webhook JSON body. Message relays a JSON mail to whoever subscribes to its static event.
 */
using Newtonsoft.Json;
using System.Collections.Generic;


namespace Game.Online {

    /// <summary>
    /// Forwards the mails the inbox does not handle itself to whoever listens.
    /// </summary>
    public static class Message {

        public static event System.Action<Newtonsoft.Json.Linq.JToken> MessageSent;

        /// <summary>
        /// The ?. means that with no subscriber the mail is dropped silently. Subscribers run
        /// synchronously, in the order they subscribed.
        /// </summary>
        public static void SendMessage(Newtonsoft.Json.Linq.JToken mail) => MessageSent?.Invoke(mail);
    }

    public class Attachment {

        
        [JsonProperty("color")]
        public string Color { set; private get; }

        [JsonProperty("text")]
        public string Text { set; private get; }

    }

    public class Payload {

        
        [JsonProperty("channel")]
        public string Channel { private get; set; }

        [JsonProperty("username")]
        public string Username { private get; set; }

        [JsonProperty("text")]
        public string Text { private get; set; }

        [JsonProperty("attachments")]
        public List<Attachment> Attachments { private get; set; }

    }
}
