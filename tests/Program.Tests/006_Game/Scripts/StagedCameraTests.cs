using System.Collections.Generic;
using System.Linq;
using Game.Components;
using Game.Scripts;
using Game.Scripts.Stages;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// The staged camera moves between the stages of a staged level and tells the caller when a
	/// move is done.
	/// </summary>
	[Collection("Start")]
	public class StagedCameraTests
	{
		/// <summary>
		/// A stage with its own camera, near enough on x that the pan to it ends at once.
		/// </summary>
		static Stage NewStage(GameObject level, string name)
		{
			var stageObject = new GameObject(level.World, name);
			level.AddChild(stageObject);
			stageObject.AddComponent<CameraComponent>();
			var stage = stageObject.AddComponent<Stage>();
			stage.LevelEdgeCornerIndices = new List<int> { 0, 1, 2, 3 };
			stage.FlashPoint = new Vector2(100, 0);
			return stage;
		}

		/// <summary>
		/// A staged camera under a level that is not started, with its level edges.
		/// </summary>
		static StagedCamera NewCamera(Ixtarex.Engine.World world, GameObject level)
		{
			var cameraObject = new GameObject(world, "StagedCamera");
			level.AddChild(cameraObject);
			world.Root.AddChild(new GameObject(world, "LevelEdgeGlow"));
			cameraObject.AddComponent<CameraComponent>();
			cameraObject.AddComponent<LevelEdgeMeshGenerator>();
			var camera = cameraObject.AddComponent<StagedCamera>();
			camera.OnStart();
			return camera;
		}

		/// <summary>
		/// The staged level's start: the first move, with no stage set yet, then a move on to the next stage.
		/// </summary>
		[Fact]
		public void EachMoveToAnotherStageWithoutSnappingTellsTheCallerWhenItIsDone()
		{
			GameRun.InWorld(application =>
			{
				var world = application.World;
				var level = new GameObject(world, "Level") { Enabled = false };
				var camera = NewCamera(world, level);
				var first = NewStage(level, "First");
				var second = NewStage(level, "Second");

				foreach (var stage in new[] { first, second })
				{
					bool done = false;
					camera.MoveCameraToStage(stage, onComplete: () => done = true);
					GameLogicTests.RunOut(world.Root.GetComponents<Coroutine>().Last());

					Assert.True(done);
				}
			});
		}
	}
}
