using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Media;
using Xunit;

namespace Program.Tests.UI
{
	/// <summary>
	/// A 3D display leaves the display list when it is disposed, whether or not it was rendered.
	/// </summary>
	public class WorldDisplayTests
	{
		public WorldDisplayTests()
		{
			Stubs.NativeStandIn.Map(typeof(WorldDisplay).Assembly);
		}

		[Fact]
		public void ADisplayDisposedBeforeItWasRenderedLeavesItsParent()
		{
			var menu = new DisplayObjectContainer();
			var display = new WorldDisplay();
			menu.AddChild(display);

			display.Dispose();

			Assert.Empty(menu.Children);
			Assert.Null(display.Parent);
		}
	}
}
