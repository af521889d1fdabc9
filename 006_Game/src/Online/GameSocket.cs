/*
 * Frames game messages over one TCP connection to a game server and turns incoming bytes back into
 * messages. ConnectAsync opens the connection only while enableConnection is on. Send writes a
 * header, laid out by NetworkMessage's offsets, followed by the serialized payload. Receive
 * buffers whatever has arrived in received until one whole frame can be cut off and deserialized.
 * Close drops the stream and client that Receive and Connected both read, so afterwards Receive
 * returns null and requests get no answer, while SendRequestAsync routes request-reply traffic
 * through the scene's MessageDispatcherComponent.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

using Game.Components;
using Ixtarex;
using Ixtarex.Engine.UI.Diagnostics;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.Online
{
    public partial class GameSocket: IDisposable
	{
		public event EventHandler ClientDisconnected;

        [System.Serializable]
        class MalformedNetworkMessageException : System.Exception
        {
            /// <summary>
            /// The message type read from the header when it was known; the parameterless
            /// constructor leaves it 0.
            /// </summary>
            public int MessageType { get; private set; }

            public MalformedNetworkMessageException()
            {
            }

            public MalformedNetworkMessageException(int messageType)
            {
                this.MessageType = messageType;
            }
        }

		/// <summary>
		/// 524288 bytes is 512 KiB; it sizes the reusable read buffer, while MAX_SEND_MESSAGE_SIZE
		/// caps both a whole outgoing frame and an incoming payload length.
		/// </summary>
		private const int READ_BUFFER_SIZE = 524288;
		private const int MAX_SEND_MESSAGE_SIZE = 524288;

		private TcpClient client;
		private string host;
		private int port;
		private NetworkStream stream;
		private byte[] rawReadBuffer;
		private NetworkMessage currentMessage;

		public long ServerTime { get; private set; }
		public long ServerTimeOffset { get; private set; }
		public long LastArrivedMessageTimeLocal { get; private set; }
		public long LastSentMessageStarted { get; private set; }
		public long LastSentMessagePassed { get; private set; }
		public long LastReceiveStarted { get; private set; }
		public long LastReceivePassed { get; private set; }
		public bool SlowRead { set; private get; }
		
		public int ReceiveState {
			get;
			private set;
		}
		
		public int SendState {
			get;
			private set;
		}
		
		public int LastReadSize {
			get;
			private set;
		}

		public bool Connected {
			get => client != null && client.Connected;
		}

		/// <summary>
		/// Whether the socket may be connected; turning it off closes the connection.
		/// </summary>
		public bool enableConnection {
			get => connectionEnabled;
			set {
				// Turning the connection on only allows the next ConnectAsync to proceed; it does
				// not connect by itself.
				connectionEnabled = value;
				if (!value)
					Close();
			}
		}

		private bool connectionEnabled;

		public GameSocket(string host, int port)
		{
			this.host = host;
			this.port = port;
			// Sets a process-wide keep-alive setting on each construction: 10000 ms idle before
			// the first probe and 10000 ms between probes.
			ServicePointManager.SetTcpKeepAlive(true, 10000, 10000);
		}

		public GameSocket() : this(null, 0)
		{
		}

		/// <summary>
		/// Whether a game server is known to connect to, after the server configuration changed.
		/// </summary>
		public Task<bool> UpdatePandoraServer()
		{
			// True only when a non-empty host is stored; the task is already complete and no
			// server is contacted.
			return Task.FromResult(!string.IsNullOrEmpty(host));
		}

        enum EProtocolError {
            UnreportedError,
            UnknownError,
            UnrecognisedError,
            UnrecognisedMessage,
            MalformedHeader,
            DeserializationFailed
        }
    
		public void Close()
		{
			// The null-conditional calls let Close run on a socket that never connected or is
			// already closed. Nulling the fields is what makes Connected false and Receive return
			// null.
			stream?.Dispose();
			client?.Close();
			stream = null;
			client = null;
		}

		/// <summary>
		/// Writes one message as a frame: the header (NetworkMessage's layout, numbers low byte
		/// first) and then its payload.
		/// </summary>
		public void Send(NetworkMessage msg)
		{
			byte[] payload = msg.SerializePayload();
			byte[] frame = new byte[NetworkMessage.k_HeadSize + payload.Length];
			frame[NetworkMessage.k_HeadStartByteOffset] = NetworkMessage.k_HeadStartByte;
			BinaryPrimitives.WriteUInt16LittleEndian(frame.AsSpan(NetworkMessage.k_HeadMessageTypeOffset), msg.Id);
			BinaryPrimitives.WriteUInt32LittleEndian(frame.AsSpan(NetworkMessage.k_HeadPayloadLengthOffset), (uint)payload.Length);
			BinaryPrimitives.WriteUInt32LittleEndian(frame.AsSpan(NetworkMessage.k_HeadTimeStampOffset), msg.Timestamp);
			BinaryPrimitives.WriteUInt32LittleEndian(frame.AsSpan(NetworkMessage.k_HeadIndexOffset), msg.Index);
			BinaryPrimitives.WriteUInt32LittleEndian(frame.AsSpan(NetworkMessage.k_HeadRpcKeyOffset), msg.RpcKey);
			payload.CopyTo(frame, NetworkMessage.k_HeadSize);

			// The size check comes after the copy but before Write, so a frame larger than 524288
			// bytes throws and none of it reaches the stream.
			if (frame.Length > MAX_SEND_MESSAGE_SIZE)
			{
				throw new MalformedNetworkMessageException(msg.Id);
			}

			// On a socket that is closed or never connected, stream is null here, so the call
			// throws NullReferenceException.
			this.stream.Write(frame, 0, frame.Length);
		}

		/// <summary>
		/// Bytes that have been read but not yet consumed as whole frames; a partial frame stays
		/// here across Receive calls.
		/// </summary>
		private readonly System.Collections.Generic.List<byte> received = new System.Collections.Generic.List<byte>();

		/// <summary>
		/// Connects to the game server at host and port, which the socket keeps, while the
		/// connection is enabled. False when no server is named or it can't be reached.
		/// </summary>
		public async Task<bool> ConnectAsync(string host, int port)
		{
			// host and port are stored before the checks, so even a call that returns false
			// changes the target the socket keeps.
			this.host = host;
			this.port = port;
			if (!connectionEnabled || string.IsNullOrEmpty(host))
				return false;
			// Any earlier connection is closed first, so its stream is never read alongside the
			// new one.
			Close();
			TcpClient connection = new TcpClient();
			try
			{
				await connection.ConnectAsync(host, port);
			}
			catch (SocketException)
			{
				// Only SocketException is caught; the failed client is disposed and the socket
				// stays without a connection.
				connection.Dispose();
				return false;
			}
			client = connection;
			stream = client.GetStream();
			// Without this, leftover bytes from the previous connection would be read as the start
			// of the first new frame.
			received.Clear();
			return true;
		}

		/// <summary>
		/// The next message the server sent in full (its header as Send writes it, then its
		/// payload), or null while none has come in full. A connection the server closed is closed
		/// here too, and ClientDisconnected is raised.
		/// </summary>
		public NetworkMessage Receive()
		{
			if (stream == null)
				return null;
			// A zero-wait read poll is true when data is waiting or the peer has closed; with
			// nothing available, it can only mean the connection ended.
			if (client.Client.Poll(0, SelectMode.SelectRead) && client.Available == 0)
			{
				Close();
				ClientDisconnected?.Invoke(this, EventArgs.Empty);
				return null;
			}
			if (rawReadBuffer == null)
				rawReadBuffer = new byte[READ_BUFFER_SIZE];
			// Drains everything the stream has right now, in chunks of at most 524288 bytes, and
			// stops once no data is left instead of blocking.
			while (stream.DataAvailable)
			{
				int count = stream.Read(rawReadBuffer, 0, rawReadBuffer.Length);
				received.AddRange(new ArraySegment<byte>(rawReadBuffer, 0, count));
			}
			if (received.Count < NetworkMessage.k_HeadSize)
				return null;
			byte[] head = received.GetRange(0, NetworkMessage.k_HeadSize).ToArray();
			if (head[NetworkMessage.k_HeadStartByteOffset] != NetworkMessage.k_HeadStartByte)
				throw new MalformedNetworkMessageException();
			ushort type = BinaryPrimitives.ReadUInt16LittleEndian(head.AsSpan(NetworkMessage.k_HeadMessageTypeOffset));
			uint length = BinaryPrimitives.ReadUInt32LittleEndian(head.AsSpan(NetworkMessage.k_HeadPayloadLengthOffset));
			if (length > MAX_SEND_MESSAGE_SIZE)
				throw new MalformedNetworkMessageException(type);
			// Example: with 10 payload bytes buffered after the header and a header length of 30,
			// null is returned and all bytes stay. Once 20 more arrive, the frame is cut off and
			// only the bytes after it remain, so several buffered frames come out one per call.
			if (received.Count < NetworkMessage.k_HeadSize + length)
				return null;
			byte[] payload = received.GetRange(NetworkMessage.k_HeadSize, (int)length).ToArray();
			received.RemoveRange(0, NetworkMessage.k_HeadSize + (int)length);

			NetworkMessage msg = new NetworkMessage();
			msg.SetInternals(null, type, length,
				BinaryPrimitives.ReadUInt32LittleEndian(head.AsSpan(NetworkMessage.k_HeadTimeStampOffset)),
				BinaryPrimitives.ReadUInt32LittleEndian(head.AsSpan(NetworkMessage.k_HeadIndexOffset)),
				BinaryPrimitives.ReadUInt32LittleEndian(head.AsSpan(NetworkMessage.k_HeadRpcKeyOffset)),
				false, false);
			using (NetworkByteStream payloadStream = new NetworkByteStream(payload, (int)length))
			{
				if (!msg.DeserializePayload(payloadStream))
					throw new MalformedNetworkMessageException(type);
			}
			// Unix milliseconds, from the local clock, of the last whole message returned.
			LastArrivedMessageTimeLocal = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
			return msg;
		}

		/// <summary>
		/// Sends a request on this socket and waits for the server's answer, which the dispatcher
		/// pairs with it; null when none came in time, or at once when the socket is offline.
		/// </summary>
		public Task<NetworkMessage> SendRequestAsync(NetworkMessage msg)
		{
			// Both a live connection and the enabled flag are required; if either is missing, a
			// completed null answer is returned without touching the dispatcher.
			if (!Connected || !connectionEnabled)
				return Task.FromResult<NetworkMessage>(null);
			MessageDispatcherComponent dispatcher = Find.First<MessageDispatcherComponent>();
			// The dispatcher is pointed at this socket on every request, so it sends on whichever
			// socket asked last.
			dispatcher.Socket = this;
			// 3000 is passed as the wait limit for the answer.
			return dispatcher.SendMessageWaitResponse(msg, 3000);
		}

		/// <summary>
		/// Reads one frame as Send writes it: the header, then a payload that holds the JSON text.
		/// A frame without the start byte, shorter than its header says, or without a text payload
		/// is malformed.
		/// </summary>
		public static JObject ParseIncomingJson(byte[] buffer, int count)
		{
			if (count < NetworkMessage.k_HeadSize || buffer[NetworkMessage.k_HeadStartByteOffset] != NetworkMessage.k_HeadStartByte)
			{
				throw new MalformedNetworkMessageException();
			}

			ushort type = BinaryPrimitives.ReadUInt16LittleEndian(buffer.AsSpan(NetworkMessage.k_HeadMessageTypeOffset));
			uint length = BinaryPrimitives.ReadUInt32LittleEndian(buffer.AsSpan(NetworkMessage.k_HeadPayloadLengthOffset));
			// count is at least the header size here, so the subtraction cannot go negative. A
			// length larger than the bytes after the header is rejected rather than read past
			// count.
			if (length > count - NetworkMessage.k_HeadSize)
			{
				throw new MalformedNetworkMessageException(type);
			}

			using (NetworkByteStream payload = new NetworkByteStream(buffer.AsSpan(NetworkMessage.k_HeadSize, (int)length).ToArray(), (int)length))
			{
				string json = payload.ReadString();
				// A payload that holds no string gives null and is reported as malformed; invalid
				// JSON text instead throws from JObject.Parse.
				if (json == null)
				{
					throw new MalformedNetworkMessageException(type);
				}

				return JObject.Parse(json);
			}
		}

        [Debug("Online")]
        public static bool Recording
        {
            set
            {
                // Turning recording off writes the log, indented, to RecordName and then drops it.
                // Turning it on starts an empty log and discards any unsaved one.
                if (!value)
                {
                    if (recordLog != null)
                    {
                        System.IO.File.WriteAllText(RecordName, recordLog.ToString(Formatting.Indented));
                    }
                    recordLog = null;
                }
                else
                {
                    recordLog = new JObject();
                }
            }
        }

        private void AddRecord(NetworkMessage msg, NetworkByteStream nbs)
        {
            if (recordLog != null)
            {
                // Keys are the message's type name padded with spaces to 15 characters: a
                // 10-character name gets 5 spaces, and names of 15 or more get none. Because keys
                // repeat, each type keeps only its latest entry, and every payload logged without
                // a message overwrites the single catch entry.
                if (msg != null)
                    recordLog[msg.GetType().Name + "               ".Substring(Math.Min(msg.GetType().Name.Length, 15))] = $"INCOMING: {DateTime.Now:T} - {msg.Id} - ({msg.Index})!!! {msg.Serialize()}";
                else if (nbs != null)
                    recordLog["catch"] = $"SEND: {DateTime.Now:T} {System.Text.Encoding.Default.GetString(nbs.Buffer)}";
            }
        }

        private static string RecordName;
        private static JObject recordLog;
        [Debug("Online")]
        private async Task<JObject> ReadJsonAsync()
        {
            if (rawReadBuffer == null)
                rawReadBuffer = new byte[READ_BUFFER_SIZE];

            const int MAX_READ_TIMEOUT = 300;

            // Polls DataAvailable up to 5000 times, waiting 4 ms between tries, then gives up with
            // an IOException.
            int retryCounter = 0, readTimeout = 4;
            while (retryCounter < 5000 && !this.stream.DataAvailable)
            {
                retryCounter++;
                if (this.SlowRead)
                {
                    readTimeout = readTimeout > MAX_READ_TIMEOUT ? MAX_READ_TIMEOUT : readTimeout;

                    // With SlowRead on, the wait grows with the try count: try 1 gives (-9/4)+4 =
                    // 2 ms, try 30 gives 20/4+4 = 9 ms, and from try 1194 on it stays at 300 ms.
                    int time = ((retryCounter - 10) / 4) + 4;
                    readTimeout = time > MAX_READ_TIMEOUT ? MAX_READ_TIMEOUT : time;
                }
                await Task.Delay(readTimeout);
            }

            if (retryCounter >= 5000)
            {
                throw new IOException("Timeout waiting for incoming message");
            }

            int readCount = await this.stream.ReadAsync(rawReadBuffer, 0, rawReadBuffer.Length);

            // The bytes of this one read are parsed as a single frame; a read of 0 bytes, meaning
            // the stream has ended, gives null.
            return readCount == 0 ? null : GameSocket.ParseIncomingJson(rawReadBuffer, readCount);
        }

		public void Dispose() { }
    }
}
