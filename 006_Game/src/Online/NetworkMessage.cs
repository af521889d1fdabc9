using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Game.Components;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.Online
{
    /// <summary>
    /// Base for every framed server message. Header fields are read-only to callers and are set
    /// together only through SetInternals; subclasses supply the payload read and write. A plain
    /// NetworkMessage carries the text that WriteData gives it, or its named parameters as one
    /// JSON object, followed by its name when it has one (the server's handlers go by it).
    /// </summary>
    public class NetworkMessage : IDisposable
    {
        /// <summary>
        /// Header layout in bytes: start marker at 0 (1 byte), type at 1 (2 bytes, matching ushort
        /// Id), then payload length at 3, timestamp at 7, index at 11 and RPC key at 15, each 4
        /// bytes. The header is therefore 15 + 4 = 19 bytes and the payload starts at offset 19.
        /// Moving one offset shifts every later one and k_HeadSize.
        /// </summary>
        public const byte k_HeadStartByte = 132;
        public const int k_HeadStartByteOffset = 0;
        public const int k_HeadMessageTypeOffset = 1;
        public const int k_HeadPayloadLengthOffset = 3;
        public const int k_HeadTimeStampOffset = 7;
        public const int k_HeadIndexOffset = 11;
        public const int k_HeadRpcKeyOffset = 15;
        public const int k_HeadSize = 19;

        /// <summary>
        /// Hides the backing fields in the debugger so only the properties are listed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string name;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ushort id;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private uint timestamp;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private uint index;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private uint rpcKey;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private uint size;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool makeDirt;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool cacheDuringLogin;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string data;

        public NetworkMessage()
        {
        }

        /// <summary>
        /// A message the server knows by name; its parameters travel as one JSON object.
        /// </summary>
        public NetworkMessage(string name)
        {
            Name = name;
        }

        /// <summary>
        /// The answer to the message with that index: the server pairs them by the RPC key.
        /// </summary>
        public NetworkMessage(uint messageIndex)
        {
            RpcKey = messageIndex;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool DeserializePayload(NetworkByteStream stream)
        {
            data = stream.ReadString();
            if (data != null && stream.Stream.Position < stream.Stream.Length)
                Name = stream.ReadString();
            return data != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual bool SerializePayload(NetworkByteStream stream)
        {
            stream.WriteString(data ?? string.Empty);
            if (Name != null)
                stream.WriteString(Name);
            return true;
        }

        /// <summary>
        /// The sender the server names for a message; empty for the client's own.
        /// </summary>
        public string OwnerId { get; set; }

        /// <summary>
        /// Sets the text payload of a plain message.
        /// </summary>
        public void WriteData(string data)
        {
            this.data = data;
        }

        /// <summary>
        /// The payload as the server receives it, written after the header.
        /// </summary>
        internal byte[] SerializePayload()
        {
            using (NetworkByteStream stream = new NetworkByteStream())
            {
                SerializePayload(stream);
                return stream.Buffer;
            }
        }

        /// <summary>
        /// The message and its payload as JSON text, for the socket's record.
        /// </summary>
        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Called once the dispatcher is done with the message. The payload stays: an answer is
        /// handed on to its requester, which reads it after that.
        /// </summary>
        public virtual void Dispose()
        {
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => name;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => name = value;
        }
        public ushort Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => id;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => id = value;
        }
        public uint Timestamp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => timestamp;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => timestamp = value;
        }
        public uint Index
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => index;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => index = value;
        }
        public uint RpcKey
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => rpcKey;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => rpcKey = value;
        }
        public uint Size
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => size;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => size = value;
        }
        public bool MakeDirt
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => makeDirt;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => makeDirt = value;
        }
        public bool CacheDuringLogin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => cacheDuringLogin;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => cacheDuringLogin = value;
        }

        /// <summary>
        /// The named parameters, kept in the payload as one JSON object.
        /// </summary>
        private JObject Params
        {
            get
            {
                return string.IsNullOrEmpty(data) ? new JObject() : JObject.Parse(data);
            }
        }

        /// <summary>
        /// The mail a message of the inbox carries: its parameters.
        /// </summary>
        public JToken MailData => Params;

        public void SetParam(string key, object value)
        {
            JObject parameters = Params;
            parameters[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            data = parameters.ToString(Formatting.None);
        }

        public void SetParamInt(string key, int value)
        {
            SetParam(key, value);
        }

        public void SetParamFloat(string key, float value)
        {
            SetParam(key, value);
        }

        public void SetParamString(string key, string value)
        {
            SetParam(key, value);
        }

        /// <summary>
        /// Sets the parameter key to an object holding the JSON value under name.
        /// </summary>
        public void SetParamJson(string key, string name, JToken value)
        {
            SetParam(key, new JObject { [name] = value });
        }

        /// <summary>
        /// The parameter's plain value (number, an int when it fits one; text, flag), its JSON for
        /// an object or array, or null when the message has no such parameter. Dynamic, so callers
        /// convert it to the number type they expect.
        /// </summary>
        public dynamic GetParam(string key)
        {
            JToken value = Params[key];
            if (value == null || value.Type == JTokenType.Null)
                return null;
            if (value is JValue plain)
                return plain.Value is long number && number >= int.MinValue && number <= int.MaxValue ? (int)number : plain.Value;
            return value;
        }

        public enum MessageType
        {
            MESSAGE,
            ERROR
        }

        /// <summary>
        /// ERROR when the server answered with an error parameter, else MESSAGE.
        /// </summary>
        public MessageType GetMessageType()
        {
            return (object)GetParam("error") != null ? MessageType.ERROR : MessageType.MESSAGE;
        }

        /// <summary>
        /// Answers this message: the reply goes back to the server on the dispatcher's socket,
        /// which the message came in on.
        /// </summary>
        public void Return(NetworkMessage reply)
        {
            Find.First<MessageDispatcherComponent>()?.SendMessage(reply);
        }

        /// <summary>
        /// Takes every header value already decoded and sets them in one call, so no header field
        /// can be set alone from outside.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetInternals(string name, ushort type, uint payloadSize, uint timestamp, uint messageIndex, uint rpcKey, bool makeSaveDirty, bool cacheDuringLogin)
        {
            Name = name;
            Id = type;
            Timestamp = timestamp;
            Index = messageIndex;
            RpcKey = rpcKey;
            Size = payloadSize;
            MakeDirt = makeSaveDirty;
            CacheDuringLogin = cacheDuringLogin;
        }

        /// <summary>
        /// The message's parameters read as a T.
        /// </summary>
        public T GetCustomBody<T>() => Params.ToObject<T>();
    }
}
