using System.IO;
using System.Net;
using System.Net.Sockets;
using Game.Boosters;
using Game.Components;
using Game.Inventories;
using Game.Online;
using Ixtarex.Engine;
using Program.Tests.Online;
using Program.Tests.OnlineServices;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// G42: the player's progress kept in the save storage's file and read back.
	/// </summary>
	[Collection("Start")]
	public class PlayerSaveStorageTests
	{
		[Fact]
		public void TheInventoryOfAPlayerWhoLeftIsReadBackByTheNextStorage()
		{
			GameRun.InWorld(application =>
			{
				var first = RewardFacadeTests.AddPlayer(application);
				first.GetComponent<Inventory>().AddItem(new BoosterBomb(), 3);
				first.Destroy();

				var next = RewardFacadeTests.AddPlayer(application).GetComponent<Inventory>();
				var item = Assert.Single(next.Items);
				Assert.IsType<BoosterBomb>(item.Key);
				Assert.Equal(3, (int)item.Value);
			});
		}

		/// <summary>
		/// G42 with G40: at login the game server sends the save it holds; one without a
		/// synchronization key makes the client write its own save out.
		/// </summary>
		[Fact]
		public void AtLoginARemoteSaveWithoutASynchronizationKeyHasTheLocalSaveWritten()
		{
			var server = new TcpListener(IPAddress.Loopback, 0);
			server.Start();
			TcpClient client = null;
			EasyOnlineComponent online = null;
			System.Action<GameApplication> wait = application => System.Threading.Thread.Sleep(50);
			try
			{
				StartedProgram.Run(Path.GetTempPath(), application =>
				{
					var root = RewardFacadeTests.AddPlayer(application);
					root.AddComponent<PurchaseManager>();
					root.AddComponent<DeviceManager>();
					root.AddComponent<DeviceReputation>();
					root.AddComponent<GameSettings>();
					root.AddComponent<PlayerSave>().TimeToken = 77;
					root.GetComponent<PlayerSaveStorage>().MarkAsDirty(nameof(PlayerSave));
					online = root.AddComponent<EasyOnlineComponent>();
					root.GetComponent<MessageDispatcherComponent>().MapSessionTo(online.LevelId, IPAddress.Loopback.ToString(), ((IPEndPoint)server.LocalEndpoint).Port);
					online.Connect();
				}, wait, wait, application =>
				{
					Assert.Equal("changed", PlayerSave.State);
					client = server.AcceptTcpClient();
					var login = MessageDispatcherTests.Frame("login_status", "{\"id\":\"u1\",\"syncData\":\"{\\\"LevelsStarted\\\":3}\"}");
					client.GetStream().Write(login, 0, login.Length);
				}, wait, wait, application =>
				{
					Assert.Equal(EasyOnlineComponent.EConnectionStatus.STANDBY, online.ConnectionStatus);
					Assert.Equal("saved", PlayerSave.State);
				});
			}
			finally
			{
				client?.Dispose();
				server.Stop();
			}
		}
	}
}
