using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Xunit;

namespace Program.Tests.UI
{
	/// <summary>
	/// A progress bar takes its child named mcBarSprite as its bar, keeps its value within [0, 1]
	/// and sizes the bar to value * 100 along its orientation, the other side at 100, up and down
	/// again.
	/// </summary>
	public class ProgressBarTests
	{
		[Fact]
		public void ValueIsClampedAndTheNamedBarFollowsItBothWays()
		{
			var progressBar = new ProgressBar();
			var bar = new Sprite();
			bar.Name = "mcBarSprite";
			bar.Width = 50;
			bar.Height = 20;
			progressBar.AddChild(bar);

			progressBar.Value = 1.4f;
			Assert.Equal(1f, progressBar.Value);
			Assert.Equal(100f, bar.Width);
			Assert.Equal(100f, bar.Height);
			Assert.Same(bar, progressBar.BarSprite);

			progressBar.Value = 0.35f;
			Assert.Equal(35f, bar.Width);

			progressBar.Value = -0.2f;
			Assert.Equal(0f, progressBar.Value);
			Assert.Equal(0f, bar.Width);
		}
	}
}
