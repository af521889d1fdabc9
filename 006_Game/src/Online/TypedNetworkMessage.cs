/*
 * A network message carries one value of type T as JSON text in a single C-string field of
 * NetworkByteStream. DeserializePayload and SerializePayload read and write that field. The static
 * helpers build a plain NetworkMessage, write the JSON into it and hand it to the first
 * MessageDispatcherComponent found, either without waiting or waiting for the matching response.
 */
using Game.Components;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace Game.Online {
    public abstract class TypedNetworkMessage<T> :NetworkMessage {
        protected T value;

        public T Value { get => value; set => this.value = value; }

        /// <summary>
        /// The payload is the value as JSON text.
        /// </summary>
        public override bool DeserializePayload(NetworkByteStream stream) {
            string json = stream.ReadString();
            // A missing or unterminated string fails the read and leaves value unchanged.
            if (json == null)
                return false;

            value = JsonConvert.DeserializeObject<T>(json);
            return true;
        }

        protected override bool SerializePayload(NetworkByteStream stream) {
            stream.WriteString(JsonConvert.SerializeObject(value));
            return true;
        }

        public static void Send(ENetworkMessageType type, T value, uint rpcIndex = 0) {
            NetworkMessage msg = new NetworkMessage();
            // A nonzero rpcIndex is sent as given, so the receiver can answer with that key.
            msg.SetInternals(type.ToString(), (ushort)type, 0, 0, 0, rpcIndex, false, false);
            var str = JsonConvert.SerializeObject(value);
            
            msg.WriteData(str);

            Find.First<MessageDispatcherComponent>().SendMessage(msg);
        }
        public static async Task<NetworkMessage> SendAndWaitResponseAsync(ENetworkMessageType type, T value, int timeoutInMilis = 3000) {
            NetworkMessage msg = new NetworkMessage();
            // The rpc key stays 0 because SendMessageWaitResponse replaces it with its own counter
            // and hook.
            msg.SetInternals(type.ToString(), (ushort)type, 0, 0, 0, 0, false, false);

            msg.WriteData(JsonConvert.SerializeObject(value));
            // Gives null when no answer carrying that key arrives within timeoutInMilis.
            return await Find.First<MessageDispatcherComponent>().SendMessageWaitResponse(msg, timeoutInMilis);
        }
    }
}
