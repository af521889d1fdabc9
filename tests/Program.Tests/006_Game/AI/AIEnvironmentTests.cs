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
				var agentObject = new GameObject(application.World, "AI");
				logic.Level.GameObject.AddChild(agentObject);
				var environment = new AIEnvironment(null);
				agentObject.AddComponent(environment);
				var tiles = GameLogicTests.NewCluster(application, 2);

				new ClickTileAIAction(environment) { Target = tiles[1] }.DoAction();

				Assert.True(logic.Level.IsCollecting);
				Assert.Equal(ClusterProviderType.Tap, tiles[1].TileProvider.ProviderType);
				Assert.Equal(19, logic.MovesCount);
				GameLogicTests.RunCollections(tiles);
			});
		}
	}
}
