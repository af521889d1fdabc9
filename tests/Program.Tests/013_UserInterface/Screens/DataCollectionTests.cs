using Ixtarex.Engine.UI.Flash.Display;
using Program.Tests.GameModel;
using UserInterface.Components;
using UserInterface.Screens;
using Xunit;

namespace Program.Tests.UserInterface
{
	/// <summary>
	/// The data-collection popup keeps the player's answer in the save, marks the popup as
	/// seen, and closes.
	/// </summary>
	[Collection("Start")]
	public class DataCollectionTests
	{
		sealed class ShownDataCollection : DataCollection
		{
			public ShownDataCollection()
			{
				btnYes = new UIButton();
				btnNo = new UIButton();
			}

			public new void Show() => OnAddedToStage(this, System.EventArgs.Empty);
		}

		static void Tap(UIButton button) => button.DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TOUCH_TAP));

		[Fact]
		public void TheAnswerIsKeptInTheSaveAndThePopupCloses()
		{
			GameRun.InWorld(application =>
			{
				// The player as the life tests make it: a started save needs the level lines.
				LifeManagerTests.AddLives(application);
				var save = Game.Components.PlayerSave.Instance;
				var holder = new UIMenu();
				var popup = new ShownDataCollection();
				holder.AddChild(popup);
				popup.Show();

				Tap(popup.btnNo);

				Assert.False(save.SaveData.DataCollection.IsDataCollectionEnabled);
				Assert.True(save.SaveData.DataCollection.IsDataCollectionPopupShown);
				Assert.Null(popup.Parent);

				var again = new ShownDataCollection();
				again.Show();
				Tap(again.btnYes);
				Assert.True(save.SaveData.DataCollection.IsDataCollectionEnabled);
			});
		}
			/// <summary>
		/// The main menu's command shows the popup on the stack of the menu it belongs to (as
		/// the UI root registers it); the answer takes it off again.
		/// </summary>
		[Fact]
		public void TheCommandShowsThePopupOverItsMenuAndTheAnswerTakesItOff()
		{
			GameRun.InWorld(application =>
			{
				LifeManagerTests.AddLives(application);
				var stack = new Ixtarex.Engine.UI.Controls.MenuStack { DefaultContainer = new Sprite() };
				stack.RegisterProvider("ii_data_choice_menu", () => new ShownDataCollection());
				var mainMenu = new UIMenu();
				stack.Push(mainMenu);

				new global::UserInterface.MainMenuCommands.ShowDataCollectionPopUp(mainMenu).Execute();
				var popup = Assert.IsType<ShownDataCollection>(stack.Top);
				popup.Show();
				Tap(popup.btnYes);

				Assert.Same(mainMenu, stack.Top);
				Assert.True(Game.Components.PlayerSave.Instance.SaveData.DataCollection.IsDataCollectionEnabled);
			});
		}
	}
}
