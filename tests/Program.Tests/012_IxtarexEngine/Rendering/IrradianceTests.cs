using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.Rendering
{
	/// <summary>
	/// E02: the irradiance manager of a world hands its adjustments to the scene's irradiance module
	/// when it renders.
	/// </summary>
	[Collection("Start")]
	public class IrradianceTests
	{
		[Fact]
		public void TheColourSaturationReachesTheIrradianceModuleWhenRendering()
		{
			GameRun.InWorld(application =>
			{
				var component = application.World.Root.AddComponent<IrradianceManagerComponent>();
				component.ColorSaturation = 0.4f;

				component.OnRender(default(RenderInfo));

				Assert.Equal(0.4f, component.Manager.ColorSaturation);
			});
		}
	}
}
