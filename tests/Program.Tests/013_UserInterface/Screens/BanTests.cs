using System;
using Ixtarex.Engine.UI.Flash.Text;
using UserInterface.Screens;
using Xunit;

namespace Program.Tests.UserInterface
{
	/// <summary>
	/// The ban screen shows the message it was opened with once it is on the stage.
	/// </summary>
	public class BanTests
	{
		public BanTests()
		{
			Stubs.NativeStandIn.Map(typeof(Textfield).Assembly);
		}

		sealed class ShownBan : Ban
		{
			public ShownBan(string message) : base(message) { }

			public void Show() => OnAddedToStage(this, EventArgs.Empty);
		}

		[Fact]
		public void AddedToStageShowsTheBanMessage()
		{
			var ban = new ShownBan("Suspended until 2027-01-01");
			ban.textDesc = new Textfield();

			ban.Show();

			Assert.Equal("Suspended until 2027-01-01", ban.textDesc.Text);
		}
	}
}
