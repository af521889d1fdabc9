using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Components;
using Xunit;

namespace Program.Tests.UserInterface
{
	/// <summary>
	/// The loading bar fills to its current value over its maximum and labels the whole-number
	/// percentage.
	/// </summary>
	public class LoadingProgressBarTests
	{
		public LoadingProgressBarTests()
		{
			Stubs.NativeStandIn.Map(typeof(Textfield).Assembly);
		}

		[Fact]
		public void CurrentValueFillsTheBarAndLabelsThePercentage()
		{
			var loadingBar = new LoadingProgressBar();
			loadingBar.tf = new Textfield();
			loadingBar.SetMaxValue(120);

			loadingBar.CurrentValue = 30;

			Assert.Equal(0.25f, loadingBar.Value);
			Assert.Equal("25", loadingBar.tf.HtmlText);
		}
	}
}
