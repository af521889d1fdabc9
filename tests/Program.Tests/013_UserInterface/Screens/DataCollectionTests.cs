using Ixtarex.Engine.UI.Flash.Display;
using Program.Tests.GameModel;
using UserInterface.Components;
using UserInterface.Screens;
using Xunit;

namespace Program.Tests.UserInterface
{
	/// <summary>
	/// G02: the data-collection popup keeps the player's answer in the save, marks the popup as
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
	}
}
