/*
 * Message whose value is typed object; its constructor is private.
 */
namespace Game.Online {

    public class MessageNoParam : TypedNetworkMessage<object> {
        MessageNoParam() {

        }
    }
}
