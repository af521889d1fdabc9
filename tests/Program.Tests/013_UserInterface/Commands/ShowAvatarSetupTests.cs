/*
 * Both tests run inside a game world. One drives the avatar setup command against a fresh menu
 * stack; the other destroys and re-adds the online-only component on a player.
 */
using Game.Online;
using Game.SaveData;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Program.Tests.GameModel;
using UserInterface.Components;
using UserInterface.MainMenuCommands;
using Xunit;

namespace Program.Tests.UserInterface
{
	/// <summary>
	/// The avatar setup opens when its command's condition holds, and the avatar the player's
	/// online save holds is kept with it and read back.
	/// </summary>
	[Collection("Start")]
	public class ShowAvatarSetupTests
	{
		[Fact]
		public void TheAvatarSetupOpensOnlyWhenTheCommandsConditionHolds()
		{
			GameRun.InWorld(application =>
			{
				var stack = new MenuStack { DefaultContainer = new Sprite() };
				stack.RegisterProvider("AvatarSetup", () => new UIMenu());
				bool holds = false;
				// The condition is read on each Execute, so flipping it to true lets the second
				// call push the page.
				var command = new ShowAvatarSetup(() => holds);

				command.Execute();
				Assert.Null(stack.Top);

				holds = true;
				command.Execute();
				Assert.Equal("AvatarSetup", stack.top.key);
			});
		}

		[Fact]
		public void TheChosenAvatarIsKeptInTheOnlineSaveAndReadBack()
		{
			GameRun.InWorld(application =>
			{
				var player = RewardFacadeTests.AddPlayer(application);
				var online = player.AddComponent<OnlineOnlyComponent>();
				online.SaveData.UserDisplayInfo = new OnlineOnlySaveData.UserDisplayInfoData { DisplayName = "Ann", Avatar = "avatar_3" };

				// Re-adding after Destroy shows that the avatar and display name survive into the
				// new component's save, with the profile name read from the display name.
				online.Destroy();
				online = player.AddComponent<OnlineOnlyComponent>();

				Assert.Equal("avatar_3", online.SaveData.UserDisplayInfo.Avatar);
				Assert.Equal("Ann", online.SaveData.ProfileName);
			});
		}
	}
}
