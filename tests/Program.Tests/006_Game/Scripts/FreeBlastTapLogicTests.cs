using System.Linq;
using System.Reflection;
using Game.Components;
using Game.Scripts;
using Game.Scripts.Stages;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// The tap logic gives the input back a while after a move has finished, but not once the
	/// level has ended.
	/// </summary>
	[Collection("Start")]
	public class FreeBlastTapLogicTests
	{
		/// <summary>
		/// The level's move-finished callback comes while the level is finished, and the tap
		/// logic's wait is run out in tenth-second frames.
		/// </summary>
		[Fact]
		public void AMoveThatFinishesAfterTheLevelEndedLeavesTheInputOff()
		{
			GameRun.InWorld(application =>
			{
				var world = application.World;
				var level = GameLogicTests.LoadLevel(application, 20).Level;
				var staged = level.GameObject.AddComponent<StagedLevel>();
				var settings = new GameObject(world, "Settings");
				world.Root.AddChild(settings);
				settings.AddComponent<GameSettings>();
				var tapLogic = level.GameObject.AddComponent<FreeBlastTapLogic>();
				tapLogic.OnStart();

				staged.GameState = GameState.LevelFinished;
				level.MoveFinishedCallback();
				GameLogicTests.InTenthSecondFrames(() =>
				{
					foreach (var coroutine in level.GameObject.GetComponents<Coroutine>().ToList())
					{
						coroutine.OnStart();
						for (int frame = 0; frame < 20 && !coroutine.Task.IsCompleted; frame++)
							coroutine.OnUpdate();
					}
				});

				var input = (InputManager.InputHook)typeof(FreeBlastTapLogic).GetField("inputHook", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tapLogic);
				Assert.False(input.Enabled);
			});
		}
	}
}
