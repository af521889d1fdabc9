using Ixtarex.Engine;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace Game.Online {
    public abstract class TypedNetworkMessage<T> :NetworkMessage {
        protected T value;

        public T Value { get => value; set => this.value = value; }

        /// <summary>
        /// An rpcIndex of 0 leaves the message unpaired; a nonzero one is matched against pending
        /// requests.
        /// </summary>
        public static void Send(ENetworkMessageType type, T value, uint rpcIndex = 0) {
            NetworkMessage msg = new NetworkMessage();
            msg.Type = (uint)type;
            msg.RPCIndex = rpcIndex;
            var str = JsonConvert.SerializeObject(value);
            
            msg.WriteData(str);

            // SendMessage is async void, so this returns before sending finishes.
            Manager<MessageDispatcherComponent>.Instance.SendMessage(msg);
        }
        public static async Task<NetworkMessage> SendAndWaitResponseAsync(ENetworkMessageType type, T value, int timeoutInMilis = 3000) {
            NetworkMessage msg = new NetworkMessage();
            msg.Type = (uint)type;

            msg.WriteData(JsonConvert.SerializeObject(value));
            // Returns null on timeout (3000 ms by default).
            return await Manager<MessageDispatcherComponent>.Instance.SendMessageWaitResponse(msg, timeoutInMilis);
        }
    }
}
