using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Xunit;

namespace Program.Tests.UI
{
	/// <summary>
	/// A progress bar keeps its value within [0, 1] and sizes its bar sprite to value * 100 along
	/// its orientation, the other side at 100, up and down again.
	/// </summary>
	public class ProgressBarTests
	{
		[Fact]
		public void ValueIsClampedAndTheBarFollowsItBothWays()
		{
			var bar = new Sprite();
			bar.Width = 50;
			bar.Height = 20;
			var progressBar = new ProgressBar(null, bar, null);
			progressBar.SetInitValue(0.5f);

			progressBar.Value = 1.4f;
			Assert.Equal(1f, progressBar.Value);
			Assert.Equal(100f, bar.Width);
			Assert.Equal(100f, bar.Height);

			progressBar.Value = 0.35f;
			Assert.Equal(35f, bar.Width);

			progressBar.Value = -0.2f;
			Assert.Equal(0f, progressBar.Value);
			Assert.Equal(0f, bar.Width);
			Assert.Same(progressBar, bar.Parent);
		}
	}
}
