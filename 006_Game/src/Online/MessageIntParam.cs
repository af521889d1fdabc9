/*
 * Message whose value is a long sent as JSON; its constructor is private.
 */
namespace Game.Online {
    public class MessageIntParam :
        TypedNetworkMessage<long> {

        MessageIntParam() {

        }
    }
}
