using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Game.AI;
using Game.AI.Agents;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using Program.Tests.GameBoard;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.AI
{
	/// <summary>
	/// An agent's move on the level its environment plays.
	/// </summary>
	[Collection("Start")]
	public class AIEnvironmentTests
	{
		/// <summary>
		/// Keeps the actions it is asked to take a snapshot of.
		/// </summary>
		sealed class Snapshots : ISnapshotManager
		{
			public readonly List<IAIAction> Actions = new List<IAIAction>();
			public void CreateSnapshot(IAIAction action) => Actions.Add(action);
			public void SaveSnapshots(Stream stream) { }
			public void LoadSnapshots(Stream stream) { }
		}

		/// <summary>
		/// Each step of a played level, the environment's agent chooses the click on the greatest
		/// cluster, and the environment keeps a snapshot of it and plays it.
		/// </summary>
		[Fact]
		public void EachStepTheAgentChoosesTheGreatestClusterAndTheEnvironmentPlaysIt()
		{
			GameRun.InWorld(application =>
			{
				GameLogicTests.LoadBoard(application);
				var logic = Game.Components.Find.First<Game.Scripts.GameLogic>();
				var snapshots = new Snapshots();
				var environment = OnTheLevel(logic, snapshots);
				typeof(AIEnvironment).GetMethod("SetAgent", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(environment, new object[] { new GreatestClusterAgent(environment) });
				var greatest = GameLogicTests.NewCluster(application, 3);
				var pair = new List<Tile> { GameLogicTests.NewTile(application.World, "Pair0"), GameLogicTests.NewTile(application.World, "Pair1") };
				var small = new Cluster(Time.Zero, ClusterProviderType.OnTapCluster, pair[0]);
				foreach (var tile in pair)
				{
					small.AddElement(new ClusterElement { Tile = tile });
					Game.Components.Find.First<Clusterizer>().OverrideTileCluster(tile, small);
				}
				pair.ForEach(tile => logic.Level.AddTile(tile));
				greatest.ForEach(tile => logic.Level.AddTile(tile));
				environment.OnStart();

				environment.OnUpdate();

				Assert.IsType<ClickTileAIAction>(Assert.Single(snapshots.Actions));
				Assert.Equal(ClusterProviderType.Tap, greatest[0].TileProvider.ProviderType);
				Assert.NotEqual(ClusterProviderType.Tap, pair[0].TileProvider.ProviderType);
				Assert.Equal(19, logic.MovesCount);
				GameLogicTests.RunCollections(greatest);
			});
		}

		/// <summary>
		/// A skill move fires the skill it is given on the level.
		/// </summary>
		[Fact]
		public void ASkillActionFiresItsSkill()
		{
			GameRun.InWorld(application =>
			{
				var (logic, skill) = CharacterSkillTests.LoadLevelWithSkill(application, "g51hero", 1);
				var fired = 0;
				Game.Scripts.Events.EventManager.Instance.OnSkillActivated += cluster => fired++;

				new UseSkillAIAction(OnTheLevel(logic)) { Skill = skill }.DoAction();

				Assert.Equal(1, fired);
			});
		}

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
		static AIEnvironment OnTheLevel(Game.Scripts.GameLogic logic, ISnapshotManager snapshots = null)
		{
			var agentObject = new GameObject(logic.World, "AI");
			logic.Level.GameObject.AddChild(agentObject);
			var environment = new AIEnvironment(snapshots);
			agentObject.AddComponent(environment);
			return environment;
		}
	}
}
