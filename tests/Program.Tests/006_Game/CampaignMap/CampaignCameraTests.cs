using Game.Components.CampaignMap;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.CampaignMap
{
	/// <summary>
	/// Moving the map's camera to a point slides it over that point, never up or down, and
	/// tells the listeners it moved.
	/// </summary>
	[Collection("Start")]
	public class CampaignCameraTests
	{
		[Fact]
		public void TheCameraSlidesFlatOverTheMap()
		{
			GameRun.InWorld(application =>
			{
				var camera = PlayersCamera(application);
				int moves = 0;
				camera.OnCameraMoved += () => moves++;
				camera.Camera.Transform.Position = new Vector3(1, 10, 2);

				camera.MoveCameraTo(new Vector3(3, 5, -1));

				Assert.Equal(new Vector3(3, 10, -1), camera.Camera.Transform.Position);
				Assert.Equal(1, moves);
			});
		}

		/// <summary>
		/// Animated to a point, the camera ends over that point.
		/// </summary>
		[Fact]
		public void TheCameraAnimatedToAPointEndsOverIt()
		{
			GameRun.InWorld(application =>
			{
				var camera = PlayersCamera(application);
				camera.Camera.Transform.Position = new Vector3(1, 10, 2);

				camera.AnimateTo(new Vector3(7, 0, 9));
				var animation = System.Linq.Enumerable.Last(camera.GameObject.GetComponents<Game.Scripts.Coroutine>());
				animation.OnStart();
				Program.Tests.GameBoard.GameLogicTests.RunOut(animation);

				Assert.Equal(new Vector3(7, 10, 9), camera.Camera.Transform.Position);
			});
		}

		/// <summary>
		/// The map's camera beside a player, with no map.
		/// </summary>
		static CampaignCamera PlayersCamera(GameApplication application)
		{
			var player = RewardFacadeTests.AddPlayer(application);
			player.AddComponent<EventManager>();
			var view = new GameObject(application.World, "MapCamera");
			application.World.Root.AddChild(view);
			view.AddComponent<CameraComponent>();
			return view.AddComponent<CampaignCamera>();
		}

			/// <summary>
		/// The map's camera over the player's map, whose first node stands at 3,5,-1: the map's
		/// start has it focus that node. Touches reach it from the native core.
		/// </summary>
		static CampaignCamera FocusedCamera(GameApplication application)
		{
			application.World.PlayMode = PlayMode.Playing;
			DataTableTests.AddTable<Game.DataTables.CampaignDataTable>(application, @"[ { ""Id"": ""island"", ""Pois"": [] } ]");
			CampaignCamera camera = null;
			MapCheatsTests.StartMap(application, player =>
			{
				var view = new GameObject(application.World, "MapCamera");
				application.World.Root.AddChild(view);
				view.AddComponent<CameraComponent>();
				camera = view.AddComponent<CampaignCamera>();
				// Enabled again, as the persistent camera is for the main menu, it hears the map.
				camera.Enabled = false;
				camera.Enabled = true;
				camera.Camera.Transform.Position = new Vector3(1, 10, 2);
				var node = new GameObject(application.World, "Node");
				player.AddChild(node);
				node.Transform.Position = new Vector3(3, 5, -1);
			});
			((ISystem)InputManager.Instance).OnUpdate(0.1);
			return camera;
		}

		static void Touch(InputManager.InputEventType type, ulong finger, short x, short y) =>
			InputManager.OnTouchPadEventCallback((uint)type, 0, finger, 1f, x, y, 0);

		/// <summary>
		/// Once the main menu's map is created, its camera focuses the map's first node and is
		/// ready.
		/// </summary>
		[Fact]
		public void TheMapsStartFocusesItsCameraOnItsFirstNode()
		{
			GameRun.InWorld(application =>
			{
				var camera = FocusedCamera(application);

				Assert.Equal(new Vector3(3, 10, -1), camera.Camera.Transform.Position);
				Assert.True(camera.IsReady);
			});
		}

		/// <summary>
		/// A finger drags the camera over the map; let go, the camera glides on at the drag's
		/// speed, kept by half each frame until it falls to the stop threshold. A second finger
		/// pinches the zoom, within its limits.
		/// </summary>
		[Fact]
		public void AFingerDragsTheCameraThatGlidesOnAndTwoPinchItsZoom()
		{
			CampaignCamera camera = null;
			Program.Tests.OnlineServices.StartedProgram.Run(System.IO.Path.GetTempPath(), application =>
			{
				camera = FocusedCamera(application);
				camera.ZoomOvershootDampening = 1;
				camera.CameraMomentumAvgSpeeds = 2;
				camera.CameraMomentumDampening = 0.5f;
				camera.CameraMomentumStopThreshold = 3;
				camera.cameraDefaultHeight = 10;

				Touch(InputManager.InputEventType.Touchpad_Began, 1, 100, 100);
				Touch(InputManager.InputEventType.Touchpad_Moved, 1, 90, 100);
				Touch(InputManager.InputEventType.Touchpad_Moved, 1, 86, 103);
				Touch(InputManager.InputEventType.Touchpad_Ended, 1, 86, 103);
				Assert.Equal(new Vector3(17, 10, 2), camera.Camera.Transform.Position);
			}, application => { }, application => { }, application =>
			{
				Assert.Equal(new Vector3(27.5f, 10, 4.25f), camera.Camera.Transform.Position);

				camera.ZoomInFov = 30;
				camera.ZoomOutFov = 60;
				camera.ZoomSensitivity = 0.1f;
				camera.SetCameraFOV(Angle.FromDegrees(45));
				Touch(InputManager.InputEventType.Touchpad_Began, 1, 100, 100);
				Touch(InputManager.InputEventType.Touchpad_Began, 2, 200, 100);
				Touch(InputManager.InputEventType.Touchpad_Moved, 2, 250, 100);
				Assert.Equal(40, camera.Camera.FOV.Degrees, 3);
				Touch(InputManager.InputEventType.Touchpad_Moved, 1, 0, 100);
				Assert.Equal(30, camera.Camera.FOV.Degrees, 3);
				Assert.Equal(new Vector3(27.5f, 10, 4.25f), camera.Camera.Transform.Position);
			});
		}
			/// <summary>
		/// Fingers held still past the persistence time (none configured) are all let go in
		/// the next frame, so a finger put down afterwards drags the camera again.
		/// </summary>
		[Fact]
		public void FingersHeldStillAreLetGoAndTheNextOneDragsTheCamera()
		{
			CampaignCamera camera = null;
			Program.Tests.OnlineServices.StartedProgram.Run(System.IO.Path.GetTempPath(), application =>
			{
				camera = FocusedCamera(application);
				camera.ZoomOvershootDampening = 1;
				camera.cameraDefaultHeight = 10;
				Touch(InputManager.InputEventType.Touchpad_Began, 1, 100, 100);
				Touch(InputManager.InputEventType.Touchpad_Began, 2, 200, 100);
			}, application =>
			{
				Touch(InputManager.InputEventType.Touchpad_Began, 3, 100, 100);
				Touch(InputManager.InputEventType.Touchpad_Moved, 3, 90, 100);

				Assert.Equal(new Vector3(13, 10, -1), camera.Camera.Transform.Position);
			});
		}
	}
}
