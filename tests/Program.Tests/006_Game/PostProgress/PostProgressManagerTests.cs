using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Game.Components;
using Game.Online;
using Game.PostProgress;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Templates;
using UserInterface.Components;
using UserInterface.Screens;
using Program.Tests.Online;
using Xunit;

namespace Program.Tests.GameModel
{
	/// <summary>
	/// Past the campaign, the post-progress manager asks the server for new levels as a level
	/// is finished online, takes the new levels the server sends,
	/// saves them after the levels played, gives each its reward pool from the post-progress
	/// tables, and loads the saved ones again; the post-progress screens' buttons act when tapped,
	/// and the no-internet screen lets go of the crab it loaded when it leaves the stage.
	/// </summary>
	[Collection("Start")]
	public class PostProgressManagerTests
	{
		/// <summary>
		/// The player with the level manager (post-progress levels pp1 to pp3) and the post-progress
		/// manager; the game root's online component is not started (no connection).
		/// </summary>
		static PostProgressManager AddPostProgress(GameApplication application)
		{
			var (levels, _) = LifeManagerTests.AddLives(application, postProgressLevels: 3);
			return levels.GameObject.AddComponent<PostProgressManager>();
		}

		[Fact]
		public void NewLevelsAreSavedWithTheirRewardPoolsAndLoadedAgain()
		{
			GameRun.InWorld(application =>
			{
				var manager = AddPostProgress(application);

				manager.SetNewPostProgressLevels(new List<string> { "pp3" });

				Assert.True(manager.MayNeedNewLevels);
				var level = Assert.Single(manager.PostProgressLevels);
				Assert.Equal("pp3", level.Id);
				Assert.Equal("pp3", Assert.Single(manager.RewardPools[level]).Id);
				var saved = manager.GameObject.GetComponent<PlayerSaveStorage>().Get(manager.SerializedName)["currentLevels"];
				Assert.Equal(new[] { "pp2", "pp3" }, saved.Select(id => (string)id));

				// Started again, it loads the saved levels.
				manager.Destroy();
				manager = manager.GameObject.AddComponent<PostProgressManager>();

				Assert.Equal(new[] { "pp2", "pp3" }, manager.PostProgressLevels.Select(data => data.Id));
			});
		}

		/// <summary>
		/// Online (the session the server's events put online) and past the campaign, a finished
		/// level has the manager ask the server for the levels after the saved ones.
		/// </summary>
		[Fact]
		public void AFinishedLevelPastTheCampaignAsksTheServerForNewLevelsWhenOnline()
		{
			EasyOnlineSessionTests.Session(root => root.AddComponent<EventManager>(), new[]
			{
				"login_status", "{\"id\":\"u1\"}",
				"events_list", "{\"events\":{}}",
			}, (online, server) =>
			{
				var (levels, lives) = LifeManagerTests.AddLives(GameApplication.Instance, postProgressLevels: 3);
				// No lives to take for this level.
				lives.Destroy();
				var manager = levels.GameObject.AddComponent<PostProgressManager>();
				manager.SetNewPostProgressLevels(new List<string> { "pp3" });

				EventManager.Instance.OnLevelFinished(null, new LevelFinishedEventArgs { LevelInfo = levels.CurrentLevel, Success = true });

				server.ReadTimeout = 5000;
				string sent;
				do
				{
					var head = new byte[NetworkMessage.k_HeadSize];
					Assert.Equal(head.Length, server.Read(head, 0, head.Length));
					var payload = new byte[BitConverter.ToUInt32(head, NetworkMessage.k_HeadPayloadLengthOffset)];
					Assert.Equal(payload.Length, server.Read(payload, 0, payload.Length));
					sent = Encoding.UTF8.GetString(payload);
				}
				while (!sent.Contains("postprogress_levels"));
				Assert.Contains("pp3", sent);
			});
		}

		[Fact]
		public void LaterLevelsAreAddedToTheSaveWithoutStartingItAgain()
		{
			GameRun.InWorld(application =>
			{
				var manager = AddPostProgress(application);
				manager.SetNewPostProgressLevels(new List<string> { "pp3" });

				manager.SetNewPostProgressLevels(new List<string> { "pp1" });

				Assert.Equal("pp1", Assert.Single(manager.PostProgressLevels).Id);
				Assert.Equal(new[] { "pp2", "pp3", "pp1" }, manager.SaveData.CurrentLevels);
				Assert.Equal(new[] { "pp3", "pp1" }, manager.RewardPools.Keys.Select(level => level.Id));
			});
		}

		/// <summary>
		/// On the UI root's stage (no movie is given), the "that's it" screen's close takes it off
		/// the stage; the new levels' close pops the menu stack to its root, and its play does too
		/// and adds the pack screen.
		/// </summary>
		[Fact]
		public void TheScreensButtonsActWhenTapped()
		{
			GameRun.InWorld(application =>
			{
				var swf = new GameObject(application.World, "UI").AddComponent<SWFComponent>();
				swf.File = "missing-menu.swf";
				swf.OnUpdate();

				var thatsIt = new PostProgressThatsIt { btnClose = new UIButton(), render = new MovieClip() };
				swf.Stage.AddChild(thatsIt);
				thatsIt.btnClose.DispatchTouchTap(new TouchEventArgs(TouchEvent.TOUCH_TAP));
				Assert.Null(thatsIt.Stage);

				var menus = new Ixtarex.Engine.UI.Controls.MenuStack { DefaultContainer = (DisplayObjectContainer)swf.Stage.Children[0] };
				menus.RegisterProvider("home", () => new UIMenu());
				menus.RegisterProvider("newLevels", () => new PostProgressNewLevels { btnPlay = new UIButton(), btnClose = new UIButton() });
				menus.Push("home");
				var newLevels = (PostProgressNewLevels)menus.Push("newLevels");
				newLevels.btnClose.DispatchTouchTap(new TouchEventArgs(TouchEvent.TOUCH_TAP));
				Assert.Single(menus);
				Assert.Null(newLevels.Stage);

				newLevels = (PostProgressNewLevels)menus.Push("newLevels");
				newLevels.btnPlay.DispatchTouchTap(new TouchEventArgs(TouchEvent.TOUCH_TAP));
				Assert.Single(menus);
				Assert.IsType<IncrementalPack>(swf.Stage.Children[^1]);
			});
		}

		/// <summary>
		/// The no-internet screen loads its crab when it is shown (from its movie's folder, here
		/// the data path) and, taken off the stage, lets the crab go.
		/// </summary>
		[Fact]
		public void TheNoInternetScreenLetsItsCrabGoWhenItLeavesTheStage()
		{
			GameRun.InWorld(application =>
			{
				string data = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
				Directory.CreateDirectory(data);
				var components = new TArray("Components");
				components.SetNode("0", new TObject(new TValue(TNode.TypeName, typeof(EmbeddedAnimatorComponent).FullName)));
				new TObject(new TValue(TNode.TypeName, typeof(GameObject).FullName), new TValue("Name", "Crab"), components).Save(Path.Combine(data, "Crab.bin"));
				application.FindSystem<FileSystemManager>().DataPathInfos.Insert(0, new FileSystemManager.DataPathInfo(data, false));
				var swf = new GameObject(application.World, "UI").AddComponent<SWFComponent>();
				swf.File = "missing-menu.swf";
				swf.OnUpdate();
				var noInternet = new PostProgressNoInternet { textTitle = new Textfield(), textDesc = new Textfield(), render = new MovieClip(), btnRetry = new UIButton(), btnClose = new UIButton() };

				swf.Stage.AddChild(noInternet);
				var loaded = (List<GameObject>)typeof(PostProgressNoInternet).GetField("fadeObjects", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(noInternet);
				var clock = Stopwatch.StartNew();
				while (loaded.Count == 0 && clock.ElapsedMilliseconds < 5000)
					application.Context.Update();
				var crab = loaded[0];
				var playing = crab.GetComponent<EmbeddedAnimatorComponent>().Clip;
				swf.Stage.RemoveChild(noInternet);
				TemplateManager.Default.Unload("Crab.bin");
				Directory.Delete(data, true);

				Assert.Equal("Crab", crab.Name);
				Assert.Equal("crab_revived", playing);
				Assert.True(crab.Destroyed);
			});
		}
	}
}
