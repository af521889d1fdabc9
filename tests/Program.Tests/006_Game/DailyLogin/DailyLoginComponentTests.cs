using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Game.Components;
using Game.DailyLogin;
using Game.DataTables;
using Game.Online;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Program.Tests.Online;
using Program.Tests.OnlineServices;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// The daily login reward, claimed when the player enters the main menu (the level manager
	/// loads its scene): the reward the game server answers with, else offline the daily login
	/// table's day.
	/// </summary>
	[Collection("Start")]
	public class DailyLoginComponentTests
	{
		static DailyLoginComponent AddDailyLogin(GameApplication application)
		{
			var player = RewardFacadeTests.AddPlayer(application);
			if (EventManager.Instance == null)
				player.AddComponent<EventManager>();
			player.AddComponent<Economy>();
			player.AddComponent<RewardSource>();
			return player.AddComponent<DailyLoginComponent>();
		}

		/// <summary>
		/// Offline, entering the main menu gives the gifts of the daily login table's day that the
		/// save has reached, once a day; the save moves on to the next day, into the next week
		/// after a week's last day.
		/// </summary>
		[Fact]
		public void OfflineTheTablesDayIsGivenOnceADayAndTheSaveMovesOnToTheNextDay()
		{
			GameRun.InWorld(application =>
			{
				var (levels, _) = LifeManagerTests.AddLives(application);
				DataTableTests.AddTable<DailyLoginDataTable>(application, @"[ { ""Id"": ""DailyRewardsWeek"", ""Value"": [
					[ { ""RewardPoolData"": [ { ""Id"": ""GOLD"", ""Amount"": 10 } ] },
					  { ""RewardPoolData"": [ { ""Id"": ""GOLD"", ""Amount"": 50 }, { ""Id"": ""HEART"", ""Amount"": 2 } ] } ],
					[ { ""RewardPoolData"": [ { ""Id"": ""GOLD"", ""Amount"": 7 } ] } ] ] } ]");
				var dailyLogin = AddDailyLogin(application);
				var save = dailyLogin.GameObject.AddComponent<DailyLoginSave>().SaveData;
				save.Day = 1;
				var economy = dailyLogin.GetComponent<Economy>();
				int told = 0;
				dailyLogin.OnRewardAcquired += (sender, args) => told++;

				levels.ReturnToMainMenu().Wait();
				Assert.Equal(50, economy.GetBalance(CurrencyType.GOLD));
				Assert.Equal(2, economy.GetBalance(CurrencyType.HEART));
				Assert.Equal((1, 0), (save.Week, save.Day));

				levels.ReturnToMainMenu().Wait();
				Assert.Equal(50, economy.GetBalance(CurrencyType.GOLD));
				Assert.Equal(2, told);
			});
		}

		[Fact]
		public void EnteringTheMainMenuBeforeAnyRewardIsPushedTellsListenersAndGivesNothing()
		{
			GameRun.InWorld(application =>
			{
				var (levels, lives) = LifeManagerTests.AddLives(application);
				var dailyLogin = lives.GameObject.AddComponent<DailyLoginComponent>();
				int told = 0;
				dailyLogin.OnRewardAcquired += (sender, args) => told++;

				levels.ReturnToMainMenu().Wait();

				Assert.Equal(1, told);
				Assert.Equal(0, dailyLogin.GetComponent<Economy>().GetBalance(CurrencyType.GOLD));
			});
		}

		/// <summary>
		/// Online, the daily login asks the game server (on a loopback listener here) for the day's
		/// reward; the server's answer carries it, and its gifts are given.
		/// </summary>
		[Fact]
		public void TheServersAnswerCarriesTheDaysRewardWhoseGiftsAreGiven()
		{
			var server = new TcpListener(IPAddress.Loopback, 0);
			server.Start();
			TcpClient client = null;
			DailyLoginComponent dailyLogin = null;
			Action<GameApplication> wait = application => Thread.Sleep(50);
			try
			{
				StartedProgram.Run(Path.GetTempPath(), application =>
				{
					var root = new GameObject(application.World, "GameRoot");
					application.World.Root.AddChild(root);
					root.AddComponent<PurchaseManager>();
					var online = root.AddComponent<EasyOnlineComponent>();
					online.Session<GameSocket>().enableConnection = true;
					var connected = Task.Run(() => online.Session<GameSocket>().ConnectAsync(IPAddress.Loopback.ToString(), ((IPEndPoint)server.LocalEndpoint).Port));
					client = server.AcceptTcpClient();
					Assert.True(connected.Result);
					dailyLogin = AddDailyLogin(application);
					dailyLogin.HandleDailyLogin();
				}, application =>
				{
					var stream = client.GetStream();
					stream.ReadTimeout = 5000;
					var head = new byte[NetworkMessage.k_HeadSize];
					Assert.Equal(head.Length, stream.Read(head, 0, head.Length));
					var reply = MessageDispatcherTests.Frame("daily_reward", @"{ ""week"": 1, ""day"": 3, ""week_type"": 0, ""gifts"": { ""GOLD"": 50 },
						""meta_file"": { ""current"": [ ""coin,50"" ], ""next"": ""[ \""bundle_a,3\"" ]"" } }");
					Array.Copy(head, NetworkMessage.k_HeadRpcKeyOffset, reply, NetworkMessage.k_HeadRpcKeyOffset, 4);
					stream.Write(reply, 0, reply.Length);
				}, wait, wait, wait, application =>
				{
					Assert.Equal(50, dailyLogin.GetComponent<Economy>().GetBalance(CurrencyType.GOLD));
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
