/*
 * Message whose value is a string sent as JSON; its constructor is private.
 */
namespace Game.Online {
    public class MessageStringParam : 
        TypedNetworkMessage<string> {
        MessageStringParam() {

        }
    }
}
