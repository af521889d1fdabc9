// Compiled once World and the cameras are in the build (define WORLD_IN_BUILD, or drop this guard,
// when they enter).
#if WORLD_IN_BUILD
using System;
using System.Linq;
using System.Threading;
using Ixtarex.Engine;
using Xunit;

namespace Program.Tests.Rendering
{
	/// <summary>
	/// The cameras the render thread walks when it stops: each camera added to a game object is
	/// listed until it is destroyed.
	/// </summary>
	public class CameraTests : IDisposable
	{
		private readonly SynchronizationContext previousContext = SynchronizationContext.Current;
		private readonly Ixtarex.Engine.World world;

		public CameraTests()
		{
			Stubs.NativeStandIn.Map(typeof(Ixtarex.Engine.World).Assembly);
			SynchronizationContext.SetSynchronizationContext(new GameSynchronizationContext());
			this.world = new Ixtarex.Engine.World(headless: true);
		}

		public void Dispose()
		{
			this.world.Dispose();
			SynchronizationContext.SetSynchronizationContext(this.previousContext);
		}

		[Fact]
		public void CamerasAreListedFromCreationUntilDestroyed()
		{
			var gameObject = new GameObject(this.world, "camera");
			this.world.Root.AddChild(gameObject);
			var camera = gameObject.AddComponent<CameraComponent>();

			Assert.Contains(camera, CameraComponent.All);
			Assert.NotEqual(IntPtr.Zero, camera.Self);

			camera.Destroy();

			Assert.DoesNotContain(camera, CameraComponent.All);
		}
	}
}
#endif
