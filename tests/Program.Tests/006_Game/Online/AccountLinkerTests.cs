using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Game.Online;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Program.Tests.OnlineServices;
using Program.Tests.Physics;
using UserInterface.Components;
using UserInterface.MovieClips;
using Ixtarex.Engine.UI.Flash.Display;
using Xunit;

namespace Program.Tests.Online
{
	/// <summary>
	/// In the started program, the account linker on the game root hears the social networks'
	/// login checks while it runs and asks the game server (a listener of the test's own on this
	/// machine) for the account's status; stopped, it hears none.
	/// </summary>
	[Collection("Start")]
	public class AccountLinkerTests
	{
		/// <summary>
		/// The game root with its online component connected to the test's server (its client end
		/// given out) and the account linker.
		/// </summary>
		static AccountLinker StartLinker(GameApplication application, TcpListener server, out TcpClient client)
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
			client = server.AcceptTcpClient();
			return linker;
		}

		[Fact]
		public void ASocialLoginCheckAsksTheGameServerForTheAccountWhileTheLinkerRuns()
		{
			var server = new TcpListener(IPAddress.Loopback, 0);
			server.Start();
			try
			{
				StartedProgram.Run(Path.GetTempPath(), application =>
				{
					var linker = StartLinker(application, server, out TcpClient opened);
					using var client = opened;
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
			static readonly List<int> loggedOut = new List<int>();

		[System.Runtime.InteropServices.UnmanagedCallersOnly(CallConvs = new[] { typeof(System.Runtime.CompilerServices.CallConvCdecl) })]
		static void Logout(IntPtr self, int snsType) => loggedOut.Add(snsType);

		/// <summary>
		/// The conflict's screen as its movie holds it: the two accounts with their select buttons
		/// and ticks, the confirm and close buttons.
		/// </summary>
		sealed class ShownConflict : global::UserInterface.Screens.AccountConflict
		{
			public ShownConflict(AccountConflict conflict) : base(conflict)
			{
				panel = new AccountConflictPanel
				{
					panelLeft = new AccountConflictAccount { btnSelect = new UIButton(), iconTick = new MovieClip() },
					panelRight = new AccountConflictAccount { btnSelect = new UIButton(), iconTick = new MovieClip() },
					btnConfirm = new UIButton(),
					btnClose = new UIButton(),
				};
			}

			public void Show() => OnAddedToStage(this, EventArgs.Empty);
		}

		static void Tap(UIButton button) => button.DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TOUCH_TAP));

		/// <summary>
		/// When the game server answers that the social account has a profile of its own, the
		/// linker raises the conflict; on its screen the player keeps the other profile (a merge
		/// into it, which needs a restart), or closes it, which cancels and logs the social network
		/// out. A social account with no profile is linked: its credentials are told.
		/// </summary>
		[Fact]
		public unsafe void ASocialAccountOfAnotherProfileIsAConflictThePlayerResolvesOnItsScreenOrCancels()
		{
			var server = new TcpListener(IPAddress.Loopback, 0);
			server.Start();
			loggedOut.Clear();
			StandInOverrides.Set("SocialManager_Logout", (IntPtr)(delegate* unmanaged[Cdecl]<IntPtr, int, void>)&Logout);
			// The social account has a profile of its own.
			const string anotherProfile = "{\"hasProfile\":true,\"name\":\"Ann\",\"gold\":500,\"levelsCompleted\":40,\"conflictMode\":\"Conflict\"}";
			var conflicts = new List<AccountConflict>();
			var linked = new List<string>();
			var choices = new List<AccountLinker.EAccountLinkerChoice>();
			AccountLinker linker = null;
			TcpClient client = null;
			SocialManager.ConnectionCallback check = null;
			var holder = new UIMenu();
			ShownConflict screen = null;
			Action<GameApplication> wait = application => System.Threading.Thread.Sleep(50);
			// The server answers the status request with the account's object.
			Func<string, Action<GameApplication>> answer = account => application =>
			{
				var stream = client.GetStream();
				stream.ReadTimeout = 5000;
				var head = new byte[NetworkMessage.k_HeadSize];
				Assert.Equal(head.Length, stream.Read(head, 0, head.Length));
				var payload = new byte[System.BitConverter.ToUInt32(head, NetworkMessage.k_HeadPayloadLengthOffset)];
				Assert.Equal(payload.Length, stream.Read(payload, 0, payload.Length));
				var reply = MessageDispatcherTests.Frame("account_status", "{\"account\":" + account + "}");
				Array.Copy(head, NetworkMessage.k_HeadRpcKeyOffset, reply, NetworkMessage.k_HeadRpcKeyOffset, 4);
				stream.Write(reply, 0, reply.Length);
			};
			try
			{
				StartedProgram.Run(Path.GetTempPath(), application =>
				{
					linker = StartLinker(application, server, out client);
					linker.AccountConflicted += (sender, conflict) => conflicts.Add(conflict);
					linker.AccountConflictResolved += (sender, choice) => choices.Add(choice);
					linker.OnNewAccountLinked += linked.Add;
					check = (SocialManager.ConnectionCallback)typeof(SocialManager).GetField("ConnectionCallbackDelegate", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SocialManager.GetInstance());
					check(SocialManager.SNSType.Facebook);
				}, answer(anotherProfile), wait, wait, wait, wait, wait, wait, application =>
				{
					var conflict = Assert.Single(conflicts);
					Assert.Same(conflict, linker.AccountConflict);
					Assert.Equal("Ann", conflict.Info.name);
					screen = new ShownConflict(conflict);
					holder.AddChild(screen);
					screen.Show();
					Tap(screen.panel.panelRight.btnSelect);
					Tap(screen.panel.btnConfirm);
					Assert.Null(screen.Parent);
				}, wait, wait, application =>
				{
					Assert.Equal(new[] { AccountLinker.EAccountLinkerChoice.MergeRemote }, choices);
					Assert.True(linker.AccountConflict.RequiresRestart);
					Assert.Empty(loggedOut);
					check(SocialManager.SNSType.Facebook);
				}, answer(anotherProfile), wait, wait, wait, wait, wait, wait, application =>
				{
					Assert.Equal(2, conflicts.Count);
					screen = new ShownConflict(linker.AccountConflict);
					screen.Show();
					Tap(screen.panel.btnClose);
				}, wait, wait, application =>
				{
					Assert.Equal(new[] { AccountLinker.EAccountLinkerChoice.MergeRemote, AccountLinker.EAccountLinkerChoice.Cancel }, choices);
					Assert.Equal(new[] { (int)SocialManager.SNSType.Facebook }, loggedOut);
					check(SocialManager.SNSType.Facebook);
				}, answer("{\"credentials\":[\"facebook:42\"]}"), wait, wait, wait, wait, wait, wait, application =>
				{
					// A social account with no profile of its own is linked to this one.
					Assert.Equal(new[] { "facebook:42" }, linked);
					Assert.Equal(2, conflicts.Count);
				});
			}
			finally
			{
				StandInOverrides.Set("SocialManager_Logout", IntPtr.Zero);
				client?.Dispose();
				server.Stop();
			}
		}
	}
}
