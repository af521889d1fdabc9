using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.Rendering
{
	/// <summary>
	/// Lighting: the irradiance manager of a world hands its adjustments to the scene's
	/// irradiance module when it renders; an IBL probe that comes on under an environment joins the
	/// world's IBL manager, which points it at the manager's point of interest.
	/// </summary>
	[Collection("Start")]
	public class LightingTests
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

		[Fact]
		public void ALightsBoundsAreTheBoxOfItsRadiusAroundIt()
		{
			GameRun.InWorld(application =>
			{
				var lamp = new GameObject(application.World, "Lamp");
				application.World.Root.AddChild(lamp);
				lamp.WorldPosition = new Vector3(10, 0, 0);
				LightComponent light = lamp.AddComponent<PointLightComponent>();
				light.PointRadius = 2;
				light.ConeAngle = 90;

				Assert.Equal(new AxisBox3(new Vector3(8, -2, -2), new Vector3(12, 2, 2)), light.WorldBoundingBox);
			});
		}

		[Fact]
		public void AProbeUnderAnEnvironmentJoinsTheWorldsIBLManager()
		{
			GameRun.InWorld(application =>
			{
				var manager = application.World.Root.AddComponent<IBLManagerComponent>();
				var environment = new GameObject(application.World, "Environment");
				environment.AddComponent<EnvironmentComponent>();
				var probe = new GameObject(application.World, "Probe");
				environment.AddChild(probe);
				var reflection = probe.AddComponent<IBLReflectionProbeComponent>();
				application.World.Root.AddChild(environment);
				manager.POI = environment;

				// The engine activates an object that has started when it is enabled again.
				probe.Enabled = false;
				probe.Enabled = true;

				Assert.Same(environment, reflection.POI);
			});
		}
	}
}
