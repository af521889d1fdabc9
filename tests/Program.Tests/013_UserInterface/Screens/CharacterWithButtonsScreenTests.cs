using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using UserInterface.Screens;
using Xunit;

namespace Program.Tests.UserInterface
{
	/// <summary>
	/// The character dialog shows the description it was opened with once it is on the stage;
	/// its OK button runs the OK action and closes the dialog.
	/// </summary>
	[Collection("Start")]
	public class CharacterWithButtonsScreenTests
	{
		public CharacterWithButtonsScreenTests()
		{
			Stubs.NativeStandIn.Map(typeof(Textfield).Assembly);
		}

		sealed class ShownScreen : CharacterWithButtonsScreen
		{
			public ShownScreen(string description, TouchEventHandler okAction) : base(description, "elsa", OkAction: okAction) { }

			public void Show() => OnAddedToStage(this, EventArgs.Empty);
		}

		[Fact]
		public void OkRunsItsActionAndClosesTheDialogThatShowsItsDescription()
		{
			int oks = 0;
			var screen = new ShownScreen("Elsa joins you", (sender, touch) => oks++)
			{
				textDesc = new Textfield(), textTitle = new Textfield(), btnOk = new UIButton(), btnClose = new UIButton(),
			};
			var parent = new Sprite();
			parent.AddChild(screen);
			screen.Show();
			Assert.Equal("Elsa joins you", screen.textDesc.Text);

			screen.btnOk.DispatchTouchTap(new TouchEventArgs(TouchEvent.TOUCH_TAP));

			Assert.Equal(1, oks);
			Assert.Null(screen.Parent);
		}
	}
}
