using System;
using System.Threading;
using Game.Components;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Flash.Display;
using Program.Tests.GameModel;
using UserInterface.Components;
using UserInterface.Screens;
using Xunit;

namespace Program.Tests.UserInterface
{
	/// <summary>
	/// The language screen's flags set the language their names carry, and its close button
	/// leaves; the notification options read their categories from the player's preferences.
	/// </summary>
	[Collection("Start")]
	public class LanguageSelectorTests
	{
		sealed class ShownLanguageSelector : LanguageSelector
		{
			public ShownLanguageSelector()
			{
				btnClose = new UIButton();
				panel = new MovieClip();
				foreach (string name in new[] { "btnLanguage_fr", "btnLanguage_de" })
					panel.AddChild(new UIButton { Name = name });
			}

			public void Show() => OnAddedToStage(this, EventArgs.Empty);
		}

		static void Tap(DisplayObject button) => ((UIButton)button).DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TOUCH_TAP));

		[Fact]
		public void AFlagsTapSetsTheLanguageOfItsNameAndCloseLeaves()
		{
			GameRun.InWorld(application =>
			{
				var localization = RewardFacadeTests.AddPlayer(application).AddComponent<GameLocalizationComponent>();
				var holder = new UIMenu();
				var selector = new ShownLanguageSelector();
				holder.AddChild(selector);
				selector.Show();

				Tap(selector.panel.GetChildByName("btnLanguage_de"));
				Assert.Same(LanguageInfo.German, localization.Culture.Language);
				Tap(selector.panel.GetChildByName("btnLanguage_fr"));
				Assert.Same(LanguageInfo.French, localization.Culture.Language);

				Tap(selector.btnClose);
				Assert.Null(selector.Parent);
			});
		}

		sealed class ShownNotificationOptions : NotificationOptions
		{
			public void Show() => OnAddedToStage(this, EventArgs.Empty);
		}

		[Fact]
		public void TheNotificationOptionsCheckTheirCategoriesAfterTheyOpen()
		{
			GameRun.InWorld(application =>
			{
				NotificationControllerTests.AddController(application);
				new ShownNotificationOptions().Show();

				// The check runs 50 ms after the screen opens, on the game's context, which would
				// raise its failure at the update after.
				Thread.Sleep(200);
				application.Context.Update();
				application.Context.Update();
			});
		}
	}
}
