/*
 * Tests of the dispatcher that hands the game server's messages to their handlers. Two tests queue
 * messages directly and call OnUpdate to check how many each update takes, that an answer nobody
 * awaits is dropped, and that a throwing handler does not block the messages behind it. Frame
 * builds the byte frames a server sends. The two socket tests connect the game socket to a
 * loopback listener, write frames on the listener's side, and pump the components' updates until
 * replies or answers come back.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Game.Online;
using Ixtarex.Engine;
using Program.Tests.OnlineServices;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.Online
{
	/// <summary>
	/// The messages the game server sends, handed to their handlers a few each frame.
	/// </summary>
	[Collection("Start")]
	public class MessageDispatcherTests
	{
		[Fact]
		public void FiveMessagesAreHandledAFrameAndAnAnswerNobodyAwaitsLeavesTheQueue()
		{
			GameRun.InWorld(application =>
			{
				var online = new GameObject(application.World, "Online");
				application.World.Root.AddChild(online);
				var dispatcher = online.AddComponent<MessageDispatcherComponent>();
				dispatcher.OnPostStart();

				// Seven messages, five handled per update: the first update leaves 7 - 5 = 2, and
				// the second empties the queue.
				for (int i = 0; i < 7; i++)
					dispatcher.IncommingMessages.Enqueue(new NetworkMessage());
				dispatcher.OnUpdate();
				Assert.Equal(2, dispatcher.IncommingMessages.Count);
				dispatcher.OnUpdate();
				Assert.Empty(dispatcher.IncommingMessages);

				// An answer that came after its request timed out: the message behind it is handled.
				var handled = new List<string>();
				dispatcher.RegisterHandler("fine", msg => handled.Add(msg.Name));
				// The uint argument makes this an answer carrying RPC key 5, for which no request
				// is waiting.
				var unawaited = new NetworkMessage(5u);
				dispatcher.IncommingMessages.Enqueue(unawaited);
				dispatcher.IncommingMessages.Enqueue(new NetworkMessage("fine"));
				dispatcher.OnUpdate();
				Assert.Empty(dispatcher.IncommingMessages);
				Assert.Equal(new[] { "fine" }, handled);
			});
		}

		[Fact]
		public void AHandlerThatThrowsIsTakenOffTheQueueAndTheMessagesBehindItAreHandled()
		{
			GameRun.InWorld(application =>
			{
				var online = new GameObject(application.World, "Online");
				application.World.Root.AddChild(online);
				var dispatcher = online.AddComponent<MessageDispatcherComponent>();
				var handled = new List<string>();
				dispatcher.RegisterHandler("broken", msg => throw new InvalidOperationException("broken"));
				dispatcher.RegisterHandler("fine", msg => handled.Add(msg.Name));

				dispatcher.IncommingMessages.Enqueue(new NetworkMessage("broken"));
				dispatcher.IncommingMessages.Enqueue(new NetworkMessage("fine"));
				// One update takes both messages off the queue, so the exception neither ends the
				// update nor leaves "broken" queued.
				dispatcher.OnUpdate();
				Assert.Empty(dispatcher.IncommingMessages);
				Assert.Equal(new[] { "fine" }, handled);
			});
		}

		/// <summary>
		/// A frame as the game server sends a named message: its parameters, then its name.
		/// </summary>
		internal static byte[] Frame(string name, string json)
		{
			// The payload is the marker byte 6, the JSON, a 0 terminator, the marker 6 again, the
			// name and a final 0; for Frame("keepalive", "{}") that is 1 + 2 + 2 + 9 + 1 = 15
			// bytes.
			var payload = new List<byte> { 6 };
			payload.AddRange(Encoding.UTF8.GetBytes(json));
			payload.AddRange(new byte[] { 0, 6 });
			payload.AddRange(Encoding.UTF8.GetBytes(name));
			payload.Add(0);
			// The head is the start byte and two zeros, the payload length as four bytes in the
			// machine's byte order, then twelve zero bytes, so the keepalive frame is 3 + 4 + 12 +
			// 15 = 34 bytes. The tests copy a request's RPC key into these zeros so the reply
			// pairs with it.
			var frame = new List<byte> { NetworkMessage.k_HeadStartByte, 0, 0 };
			frame.AddRange(BitConverter.GetBytes((uint)payload.Count));
			frame.AddRange(new byte[12]);
			frame.AddRange(payload);
			return frame.ToArray();
		}

		/// <summary>
		/// The server's own messages reach the online component's handlers by their names: a
		/// keepalive is answered on the game socket, a time token sets the server time, a level's
		/// start (with one booster) goes to the player's profile.
		/// </summary>
		[Fact]
		public void TheServersKeepaliveIsAnsweredItsTimeTokenSetsTheServerTimeAndALevelStartReachesTheProfile()
		{
			var server = new TcpListener(IPAddress.Loopback, 0);
			server.Start();
			try
			{
				GameRun.InWorld(application =>
				{
					var root = new GameObject(application.World, "GameRoot");
					application.World.Root.AddChild(root);
					root.Tags.Add("GameRoot");
					root.AddComponent<PurchaseManager>();
					var online = root.AddComponent<EasyOnlineComponent>();
					var socket = online.Session<GameSocket>();
					socket.enableConnection = true;
					// The connect runs on another thread so that AcceptTcpClient here can accept
					// it; connected.Result then waits for its outcome.
					var connected = Task.Run(() => socket.ConnectAsync(IPAddress.Loopback.ToString(), ((IPEndPoint)server.LocalEndpoint).Port));
					using var client = server.AcceptTcpClient();
					Assert.True(connected.Result);
					var dispatcher = root.GetComponent<MessageDispatcherComponent>();
					var stream = client.GetStream();
					stream.ReadTimeout = 5000;

					var keepalive = Frame("keepalive", "{}");
					stream.Write(keepalive, 0, keepalive.Length);
					var token = Frame("timetoken_read", "{\"time_sec\":1700000000,\"sec_until_reconnect\":30}");
					stream.Write(token, 0, token.Length);
					// A campaign level starts with one booster: the profile store hears it.
					var levelStart = Frame("level_start", "{\"level\":12,\"type\":1,\"booster\":3}");
					stream.Write(levelStart, 0, levelStart.Length);
					// Pumps at most 100 times, about a second, while messages are still queued, no
					// reply has reached the listener yet, or the server time offset is still zero.
					for (int i = 0; i < 100 && (dispatcher.IncommingMessages.Count > 0 || !stream.DataAvailable || online.ServerTimeOffset == 0); i++)
					{
						Thread.Sleep(10);
						online.OnUpdate();
						dispatcher.OnUpdate();
					}

					// The 5-second read timeout turns a missing keepalive reply into a failure
					// instead of a hang; the head's length field tells how many payload bytes to
					// read.
					var head = new byte[NetworkMessage.k_HeadSize];
					Assert.Equal(head.Length, stream.Read(head, 0, head.Length));
					var answer = new byte[BitConverter.ToUInt32(head, NetworkMessage.k_HeadPayloadLengthOffset)];
					Assert.Equal(answer.Length, stream.Read(answer, 0, answer.Length));
					Assert.Contains("keepalive", Encoding.UTF8.GetString(answer));
					// time_sec is in seconds and ServerTime in milliseconds: 1700000000 becomes
					// 1700000000000, and up to 60000 ms more is allowed.
					Assert.InRange(online.ServerTime, 1700000000000L, 1700000000000L + 60000);
					// Level type 1 is stored as "progress", and booster 3 as the list
					// ["booster_3"].
					Assert.Equal("{\"level\":12,\"type\":\"progress\",\"boosters\":[\"booster_3\"]}", EasyOnline.Instance.Properties[EasyOnline.Instance.TAG_LEVEL_START]);
				});
			}
			finally
			{
				server.Stop();
			}
		}

		/// <summary>
		/// A request on the level session waits for the server's answer, which the server pairs
		/// with it by its RPC key; the answer reaches the requester with its parameters.
		/// </summary>
		[Fact]
		public void TheServersAnswerToARequestReachesTheRequesterWithItsParameters()
		{
			var server = new TcpListener(IPAddress.Loopback, 0);
			server.Start();
			TcpClient client = null;
			Task<NetworkMessage> answer = null;
			Action<GameApplication> wait = application => Thread.Sleep(50);
			try
			{
				StartedProgram.Run(System.IO.Path.GetTempPath(), application =>
				{
					var root = new GameObject(application.World, "GameRoot");
					application.World.Root.AddChild(root);
					root.AddComponent<PurchaseManager>();
					var online = root.AddComponent<EasyOnlineComponent>();
					online.Session<GameSocket>().enableConnection = true;
					var connected = Task.Run(() => online.Session<GameSocket>().ConnectAsync(IPAddress.Loopback.ToString(), ((IPEndPoint)server.LocalEndpoint).Port));
					client = server.AcceptTcpClient();
					Assert.True(connected.Result);
					// The returned task completes when an answer carrying this request's RPC key
					// comes back.
					answer = online.Request<EasyOnlineComponent>("testconnection", new NetworkMessage("testconnection"));
				}, application =>
				{
					var stream = client.GetStream();
					stream.ReadTimeout = 5000;
					var head = new byte[NetworkMessage.k_HeadSize];
					Assert.Equal(head.Length, stream.Read(head, 0, head.Length));
					var reply = Frame("testconnection", "{\"success\":true}");
					// Copies the request's four-byte RPC key into the reply; without it the answer
					// would not pair with the waiting request.
					Array.Copy(head, NetworkMessage.k_HeadRpcKeyOffset, reply, NetworkMessage.k_HeadRpcKeyOffset, 4);
					stream.Write(reply, 0, reply.Length);
				}, wait, wait, wait, application =>
				{
					Assert.True(answer.IsCompletedSuccessfully);
					Assert.True((bool)answer.Result.GetParam("success"));
				});
			}
			finally
			{
				// client stays null if the accept never ran.
				client?.Dispose();
				server.Stop();
			}
		}
	}
}
