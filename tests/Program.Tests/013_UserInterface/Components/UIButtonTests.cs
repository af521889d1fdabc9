using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using Xunit;

namespace Program.Tests.UserInterface
{
	/// <summary>
	/// A popup's close button leaves taps unprocessed for a moment after a tap (PopupGeneric asks
	/// for 0.1 s), so a double tap closes once; once the moment has passed a tap reaches the button.
	/// </summary>
	public class UIButtonTests
	{
		private class CountingButton : UIButton
		{
			public int Taps;

			protected override void OnTouchTap(object sender, TouchEventArgs touchEvent)
			{
				this.Taps++;
			}
		}

		public UIButtonTests()
		{
			Stubs.NativeStandIn.Map(typeof(Textfield).Assembly);
		}

		[Fact]
		public void TapsWithinTheDelayAreLeftUnprocessed()
		{
			var button = new CountingButton();

			button.DelayTouchProcessed(60f);
			button.DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TOUCH_TAP));
			Assert.Equal(0, button.Taps);

			button.DelayTouchProcessed(0f);
			button.DispatchTouchTap(new TouchEventArgs(TouchEventArgs.TOUCH_TAP));
			Assert.Equal(1, button.Taps);
		}
	}
}
