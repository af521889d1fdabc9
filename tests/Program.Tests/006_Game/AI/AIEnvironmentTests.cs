using Game.AI;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using Program.Tests.GameBoard;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.AI
{
	/// <summary>
	/// G51: an agent's move on the level its environment plays.
	/// </summary>
	[Collection("Start")]
	public class AIEnvironmentTests
	{
		[Fact]
		public void AClickActionPressesItsTargetOnTheLevelAboveTheEnvironment()
		{
			GameRun.InWorld(application =>
			{
				var logic = GameLogicTests.LoadLevel(application, 20);
				var environment = OnTheLevel(logic);
				var tiles = GameLogicTests.NewCluster(application, 2);

				new ClickTileAIAction(environment) { Target = tiles[1] }.DoAction();

				Assert.True(logic.Level.IsCollecting);
				Assert.Equal(ClusterProviderType.Tap, tiles[1].TileProvider.ProviderType);
				Assert.Equal(19, logic.MovesCount);
				GameLogicTests.RunCollections(tiles);
			});
		}

		/// <summary>
		/// The environment hears the level while it runs (started and stopped as the board starts
		/// and stops its components) and leaves none of its handlers on the level once stopped.
		/// </summary>
		[Fact]
		public void AStoppedEnvironmentLeavesNoHandlerOnTheLevel()
		{
			GameRun.InWorld(application =>
			{
				var logic = GameLogicTests.LoadLevel(application, 20);
				var environment = OnTheLevel(logic);
				environment.OnStart();
				Assert.NotNull(logic.Level.onTileReachedSpeedZero);
				Assert.NotNull(logic.Level.onLevelCompleted);

				environment.OnStop();

				Assert.Null(logic.Level.onTileReachedSpeedZero);
				Assert.Null(logic.Level.onLevelCompleted);
				Assert.Null(logic.Level.onLevelFailed);
			});
		}

		/// <summary>
		/// An environment on an object under the level's board.
		/// </summary>
		static AIEnvironment OnTheLevel(Game.Scripts.GameLogic logic)
		{
			var agentObject = new GameObject(logic.World, "AI");
			logic.Level.GameObject.AddChild(agentObject);
			var environment = new AIEnvironment(null);
			agentObject.AddComponent(environment);
			return environment;
		}
	}
}
