using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Game.Components;
using Game.Online;
using Game.Scripts.Events;
using Game.SocialEvents;
using Game.SocialEvents.ConcreteEvents;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Program.Tests.GameModel;
using Program.Tests.OnlineServices;
using UserInterface.Screens;
using Xunit;

namespace Program.Tests.Online
{
	/// <summary>
	/// A session on the game server (a loopback listener) from the login on: the
	/// events the server sends after the login put the session online and start in the SEM; a
	/// banned login goes offline and shows the Ban screen.
	/// </summary>
	[Collection("Start")]
	public class EasyOnlineSessionTests
	{
		/// <summary>
		/// Plays the server: the player connects, the server sends its frames (name, then
		/// parameters), the last step looks at the player and the server's end of the connection;
		/// start adds what the player needs beside its online component.
		/// </summary>
		internal static void Session(Action<GameObject> start, string[] frames, Action<EasyOnlineComponent, NetworkStream> check)
		{
			var server = new TcpListener(IPAddress.Loopback, 0);
			server.Start();
			TcpClient client = null;
			EasyOnlineComponent online = null;
			Action<GameApplication> wait = application => System.Threading.Thread.Sleep(50);
			try
			{
				StartedProgram.Run(Path.GetTempPath(), application =>
				{
					var root = RewardFacadeTests.AddPlayer(application);
					root.AddComponent<PurchaseManager>();
					root.AddComponent<DeviceManager>();
					root.AddComponent<DeviceReputation>();
					root.AddComponent<GameSettings>();
					root.AddComponent<PlayerSave>();
					online = root.AddComponent<EasyOnlineComponent>();
					start(root);
					root.GetComponent<MessageDispatcherComponent>().MapSessionTo(online.LevelId, IPAddress.Loopback.ToString(), ((IPEndPoint)server.LocalEndpoint).Port);
					online.Connect();
				}, wait, application =>
				{
					client = server.AcceptTcpClient();
					for (int i = 0; i < frames.Length; i += 2)
					{
						var frame = MessageDispatcherTests.Frame(frames[i], frames[i + 1]);
						client.GetStream().Write(frame, 0, frame.Length);
					}
				}, wait, wait, application =>
				{
					check(online, client.GetStream());
					// No later reconnect of this test's player.
					EasyOnlineComponent.DisconnectFromGS();
				});
			}
			finally
			{
				client?.Dispose();
				server.Stop();
			}
		}

		[Fact]
		public void TheEventsSentAfterTheLoginPutTheSessionOnlineAndRunInTheSem()
		{
			SEMComponent sem = null;
			var statuses = new List<EasyOnlineComponent.EConnectionStatus>();
			Session(root =>
			{
				root.AddComponent<EventManager>();
				root.AddComponent<Game.Tracking.GameTrackingComponent>();
				sem = root.AddComponent<SEMComponent>();
				root.GetComponent<EasyOnlineComponent>().OnConnectionStatusChanged += statuses.Add;
			}, new[]
			{
				"login_status", "{\"id\":\"u1\"}",
				"events_list", "{\"events\":{\"spring\":{\"Id\":\"spring\",\"Type\":\"ProgressEvent\",\"Tag\":\"flowers\",\"StartTime\":\"2020-01-01T00:00:00+00:00\",\"EndTime\":\"2030-01-01T00:00:00+00:00\"}}}",
			}, (online, server) =>
			{
				Assert.Equal(EasyOnlineComponent.EConnectionStatus.ONLINE, online.ConnectionStatus);
				Assert.Equal(new[] { EasyOnlineComponent.EConnectionStatus.STANDBY, EasyOnlineComponent.EConnectionStatus.EConnStatus_EventsList, EasyOnlineComponent.EConnectionStatus.ONLINE }, statuses.GetRange(statuses.Count - 3, 3));
				Assert.Equal("spring", Assert.IsType<ProgressEvent>(Assert.Single(sem.RunningEvents)).Id);
			});
		}

		/// <summary>
		/// The server asks its account conflict question while the player is still connecting:
		/// the login that follows answers it and the session stays in the conflict.
		/// </summary>
		[Fact]
		public void AConflictQuestionAskedWhileConnectingIsAnsweredAtTheLogin()
		{
			Session(root =>
			{
				var online = root.GetComponent<EasyOnlineComponent>();
				online.OnConnectionStatusChanged += status =>
				{
					if (status != EasyOnlineComponent.EConnectionStatus.CONNECTING)
						return;
					var question = new NetworkMessage("account_conflict");
					question.SetParam("body", Newtonsoft.Json.Linq.JObject.Parse("{\"remote_level\":42}"));
					online.HandleAccountConflictQuestion(question);
				};
			}, new[] { "login_status", "{\"id\":\"u1\"}" }, (online, server) =>
			{
				Assert.Equal(EasyOnlineComponent.EConnectionStatus.CONFLICT, online.ConnectionStatus);
				Assert.True(server.DataAvailable);
				server.ReadTimeout = 5000;
				var head = new byte[NetworkMessage.k_HeadSize];
				Assert.Equal(head.Length, server.Read(head, 0, head.Length));
				var answer = new byte[BitConverter.ToUInt32(head, NetworkMessage.k_HeadPayloadLengthOffset)];
				Assert.Equal(answer.Length, server.Read(answer, 0, answer.Length));
				Assert.Contains("{\"question\":{\"remote_level\":42}}", System.Text.Encoding.UTF8.GetString(answer));
			});
		}

		[Fact]
		public void ABannedLoginGoesOfflineAndShowsTheBanScreen()
		{
			var menus = new MenuStack();
			Session(root => { }, new[] { "login_status", "{\"error\":\"banned:Suspended until 2027-01-01\"}" }, (online, server) =>
			{
				Assert.Equal(EasyOnlineComponent.EConnectionStatus.OFFLINE, online.ConnectionStatus);
				Assert.IsType<Ban>(menus.Top);
			});
		}
	}
}
