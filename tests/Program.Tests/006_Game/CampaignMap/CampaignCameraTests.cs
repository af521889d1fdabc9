using Game.Components.CampaignMap;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.CampaignMap
{
	/// <summary>
	/// G04: moving the map's camera slides it over the map, never up or down, and tells the
	/// listeners it moved.
	/// </summary>
	[Collection("Start")]
	public class CampaignCameraTests
	{
		[Fact]
		public void TheCameraSlidesFlatOverTheMap()
		{
			GameRun.InWorld(application =>
			{
				var player = RewardFacadeTests.AddPlayer(application);
				player.AddComponent<EventManager>();
				var view = new GameObject(application.World, "MapCamera");
				application.World.Root.AddChild(view);
				view.AddComponent<CameraComponent>();
				var camera = view.AddComponent<CampaignCamera>();
				int moves = 0;
				camera.OnCameraMoved += () => moves++;
				camera.Camera.Transform.Position = new Vector3(1, 10, 2);

				camera.MoveCameraTo(new Vector3(3, 5, -1));

				Assert.Equal(new Vector3(4, 10, 1), camera.Camera.Transform.Position);
				Assert.Equal(1, moves);
			});
		}
	}
}
