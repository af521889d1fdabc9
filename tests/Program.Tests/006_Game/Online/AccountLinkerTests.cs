using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Game.Online;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Program.Tests.OnlineServices;
using Xunit;

namespace Program.Tests.Online
{
	/// <summary>
	/// G41: in the started program, the account linker on the game root hears the social networks'
	/// login checks while it runs and asks the game server (a listener of the test's own on this
	/// machine) for the account's status; stopped, it hears none.
	/// </summary>
	[Collection("Start")]
	public class AccountLinkerTests
	{
		[Fact]
		public void G41_ASocialLoginCheckAsksTheGameServerForTheAccountWhileTheLinkerRuns()
		{
			var server = new TcpListener(IPAddress.Loopback, 0);
			server.Start();
			try
			{
				StartedProgram.Run(Path.GetTempPath(), application =>
				{
					var root = new GameObject(application.World, "GameRoot");
					root.Tags.Add("GameRoot");
					application.World.Root.AddChild(root);
					root.AddComponent<PurchaseManager>();
					var online = root.AddComponent<EasyOnlineComponent>();
					var linker = root.AddComponent<AccountLinker>();
					var socket = online.Session<GameSocket>();
					socket.enableConnection = true;
					Assert.True(Task.Run(() => socket.ConnectAsync(IPAddress.Loopback.ToString(), ((IPEndPoint)server.LocalEndpoint).Port)).Result);
					using var client = server.AcceptTcpClient();
					var stream = client.GetStream();
					stream.ReadTimeout = 5000;
					// The social library reports a login check through the callback 005 handed it.
					var check = (SocialManager.ConnectionCallback)typeof(SocialManager).GetField("ConnectionCallbackDelegate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SocialManager.GetInstance());

					check(SocialManager.SNSType.Facebook);
					var head = new byte[NetworkMessage.k_HeadSize];
					Assert.Equal(head.Length, stream.Read(head, 0, head.Length));
					Assert.Equal(NetworkMessage.k_HeadStartByte, head[NetworkMessage.k_HeadStartByteOffset]);
					Assert.NotEqual(0u, System.BitConverter.ToUInt32(head, NetworkMessage.k_HeadRpcKeyOffset));
					var payload = new byte[System.BitConverter.ToUInt32(head, NetworkMessage.k_HeadPayloadLengthOffset)];
					Assert.Equal(payload.Length, stream.Read(payload, 0, payload.Length));

					linker.Destroy();
					check(SocialManager.SNSType.Facebook);
					System.Threading.Thread.Sleep(100);
					Assert.False(stream.DataAvailable);
				});
			}
			finally
			{
				server.Stop();
			}
		}
	}
}
