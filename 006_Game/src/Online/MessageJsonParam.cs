/*
 * Message whose value is any JSON token; its constructor is private.
 */
using Newtonsoft.Json.Linq;
using Ixtarex.Engine;

namespace Game.Online {

    public class MessageJsonParam : TypedNetworkMessage<JToken> {
        MessageJsonParam() {

        }
    }
}
