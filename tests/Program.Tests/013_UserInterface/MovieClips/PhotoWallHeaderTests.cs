using System.Reflection;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.MovieClips;
using Program.Tests.UI;
using Xunit;

namespace Program.Tests.UserInterface
{
	/// <summary>
	/// The photo wall's header slides up by its inner header's y to hide and back down to its
	/// resting place (y 0) to show, on the tweens' shared clock.
	/// </summary>
	public class PhotoWallHeaderTests
	{
		public PhotoWallHeaderTests()
		{
			Stubs.NativeStandIn.Map(typeof(MovieClip).Assembly);
		}

		/// <summary>
		/// Shows the header and lets its one-second tween run out.
		/// </summary>
		private static void Show(PhotoWallHeader header)
		{
			typeof(PhotoWallHeader).GetMethod("Show", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(header, null);
			// The UI root steps the shared clock's timer, made with the clock, each frame.
			Assert.NotNull(Ticker.Instance);
			SharedClock.Run(70);
		}

		[Fact]
		public void ShowBringsTheHeaderBackToItsRestingPlace()
		{
			// Hidden, and stopped halfway up by a Hide that a Show cut short.
			var hidden = new PhotoWallHeader { header = new MovieClip { y = 80 }, y = -80 };
			var halfway = new PhotoWallHeader { header = new MovieClip { y = 80 }, y = -40 };

			Show(hidden);
			Show(halfway);

			Assert.Equal(0, hidden.y);
			Assert.Equal(0, halfway.y);
		}
	}
}
