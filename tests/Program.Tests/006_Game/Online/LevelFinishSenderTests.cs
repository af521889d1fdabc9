using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Game.Online;
using Game.Scripts;
using Ixtarex.Engine;
using Program.Tests.GameBoard;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.Online
{
	/// <summary>
	/// A level its game logic finishes is sent to the game server on the level session by the
	/// level-finish sender, which the world makes with its page; the server's answer reaches it.
	/// </summary>
	[Collection("Start")]
	public class LevelFinishSenderTests
	{
		[Fact]
		public void AFinishedLevelIsSentToTheServer()
		{
			// Described as a start that keeps the game's component types describes it (a headless
			// start keeps none), so the world makes it.
			TypeDescription.Get(typeof(LevelFinishSender));
			var server = new TcpListener(IPAddress.Loopback, 0);
			server.Start();
			try
			{
				GameRun.InWorld(application =>
				{
					var root = new GameObject(application.World, "GameRoot");
					application.World.Root.AddChild(root);
					root.AddComponent<PurchaseManager>();
					var online = root.AddComponent<EasyOnlineComponent>();
					var socket = online.Session<GameSocket>();
					socket.enableConnection = true;
					var connected = Task.Run(() => socket.ConnectAsync(IPAddress.Loopback.ToString(), ((IPEndPoint)server.LocalEndpoint).Port));
					using var client = server.AcceptTcpClient();
					Assert.True(connected.Result);
					var answered = new TaskCompletionSource<bool>();
					Game.Components.Find.First<LevelFinishSender>().LevelFinishAnswered.Subscribe(answer => answered.TrySetResult(answer));
					var logic = GameLogicTests.LoadLevel(application, 20);

					logic.FinishLevel(GameLogic.LevelEndMode.Success, logic.PoolRewards, logic.MoveCounter);
					GameLogicTests.RunOut(logic.GameObject.GetComponents<Coroutine>().Last());

					var stream = client.GetStream();
					stream.ReadTimeout = 5000;
					var head = new byte[NetworkMessage.k_HeadSize];
					Assert.Equal(head.Length, stream.Read(head, 0, head.Length));
					Assert.Equal((ushort)ENetworkMessageType.LEVEL_FINISHED_NEW, BitConverter.ToUInt16(head, NetworkMessage.k_HeadMessageTypeOffset));
					// The server answers the request (paired with it by its RPC key).
					var reply = MessageDispatcherTests.Frame("level_finished", "{}");
					Array.Copy(head, NetworkMessage.k_HeadRpcKeyOffset, reply, NetworkMessage.k_HeadRpcKeyOffset, 4);
					stream.Write(reply, 0, reply.Length);
					var dispatcher = root.GetComponent<MessageDispatcherComponent>();
					for (int i = 0; i < 100 && !answered.Task.IsCompleted; i++)
					{
						System.Threading.Thread.Sleep(10);
						online.OnUpdate();
						dispatcher.OnUpdate();
					}
					Assert.True(answered.Task.Wait(5000) && answered.Task.Result);
					// No later reconnect of this test's player.
					EasyOnlineComponent.DisconnectFromGS();
				});
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
