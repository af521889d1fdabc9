using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Game.LevelEnd;
using Game.Scripts;
using Game.Scripts.Conditions;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// G07 and G14: the game logic of a loaded level counts the moves down, its move goal follows,
	/// the last move fails the level, and giving up ends it.
	/// </summary>
	[Collection("Start")]
	public class GameLogicTests
	{
		/// <summary>
		/// A level as its scene holds it: the event hub, the board (not started: its start builds
		/// the scene from the level's templates), the fail condition on the moves, the level end
		/// and the game logic, run until the level has loaded.
		/// </summary>
		static GameLogic LoadLevel(GameApplication application, int moves)
		{
			var world = application.World;
			var events = new GameObject(world, "Events");
			world.Root.AddChild(events);
			events.AddComponent<EventManager>();

			var board = new GameObject(world, "Level") { Enabled = false };
			world.Root.AddChild(board);
			board.AddComponent<Level>();
			board.AddComponent<LevelEndSequence>().ScreenToShow = new HierarchyPath("Screens/LevelEnd");

			var fail = new GameObject(world, "Fail");
			var movesLeft = new GameObject(world, "Moves");
			fail.AddChild(movesLeft);
			movesLeft.AddComponent<MoveCounterCondition>().TargetAmount = moves;
			world.Root.AddChild(fail);

			var logicObject = new GameObject(world, "GameLogic");
			world.Root.AddChild(logicObject);
			var logic = logicObject.AddComponent<GameLogic>();
			logic.FailCondition = fail.AddComponent<ConditionHandler>();
			logic.MoveCounter = new Pint(moves);
			RunOut(logicObject.GetComponent<Coroutine>());
			return logic;
		}

		static void RunOut(Coroutine coroutine)
		{
			for (int frame = 0; frame < 10 && !coroutine.Task.IsCompleted; frame++)
				coroutine.OnUpdate();
		}

		[Fact]
		public void ATappedTileIsCollectedAndTheMoveCountsDownWithTheMoveGoal()
		{
			GameRun.InWorld(application =>
			{
				var logic = LoadLevel(application, 20);
				var collected = new List<Tile>();
				EventManager.Instance.AddTileBeingCollected(collected.Add);
				int movesEnded = 0;
				logic.OnMoveEnded += () => movesEnded++;
				var tileObject = new GameObject(application.World, "Tile");
				tileObject.AddComponent<MaterialComponent>();
				var tile = tileObject.AddComponent<Tile>();

				tile.OnPointerDown();
				logic.Move(tile);

				Assert.True(logic.IsLevelStarted);
				Assert.True(tile.IsBeingCollected);
				Assert.Equal(new[] { tile }, collected);
				Assert.Equal(19, logic.MovesCount);
				Assert.Equal(1, logic.MoveCounterCondition.Progress);
				Assert.Equal(1, movesEnded);
			});
		}

		[Fact]
		public void ACollectionGoalTargetsItsEnabledCollectablesAndCountsOnlyTheirCollections()
		{
			GameRun.InWorld(application =>
			{
				var logic = LoadLevel(application, 20);
				logic.CampaignLevelSettings = new CampaignLevelSettings();
				var board = logic.Level.GameObject;
				CollectionCounter AddCollectable(string tag, int numForWin, bool counts = true)
				{
					var collectable = new GameObject(application.World, tag);
					collectable.AddComponent<MaterialComponent>();
					var tile = collectable.AddComponent<Tile>();
					tile.CounterTag = tag;
					tile.NumForWin = numForWin;
					var counter = collectable.AddComponent<CollectionCounter>();
					counter.Enabled = counts;
					board.AddChild(collectable);
					return counter;
				}
				var firstLeaf = AddCollectable("leaf", 3);
				var secondLeaf = AddCollectable("leaf", 2);
				var stone = AddCollectable("stone", 4);
				var offLeaf = AddCollectable("leaf", 5, counts: false);
				var goalObject = new GameObject(application.World, "Goal") { Enabled = false };
				application.World.Root.AddChild(goalObject);
				var goal = goalObject.AddComponent<TileCollectionCondition>();
				goal.SubTileTypeToCollect = new List<string> { "leaf" };
				goalObject.Enabled = true;

				firstLeaf.Count("leaf", 2);
				stone.Count("stone", 4);
				offLeaf.Count("leaf", 5);
				Assert.Equal(5, goal.TargetAmount);
				Assert.Equal(2, goal.Progress);
				Assert.False(goal.Fulfilled);

				secondLeaf.Count("leaf", 3);
				Assert.True(goal.Fulfilled);
			});
		}

		[Fact]
		public void TheLastMoveFailsTheLevelAndGivingUpEndsItWithTheLevelEndScreen()
		{
			GameRun.InWorld(application =>
			{
				var logic = LoadLevel(application, 2);
				int failed = 0;
				logic.FailCondition.ConditionFulfilled += () => failed++;
				var finished = new List<LevelFinishedEventArgs>();
				logic.WhenLevelFinished.Subscribe(finished.Add);

				logic.Move(null);
				Assert.Equal(0, failed);
				logic.Move(null);
				Assert.Equal(1, failed);
				Assert.Equal(0, logic.MovesCount);

				logic.GiveUp();
				logic.Move(null);
				RunOut(logic.GameObject.GetComponents<Coroutine>().Last());

				Assert.True(logic.IsLevelEnded);
				Assert.Equal(0, logic.MovesCount);
				Assert.False(Assert.Single(finished).Success);
				Assert.NotNull(logic.GameObject.Find("Screens/LevelEnd").GetComponent<ViewController>());
			});
		}
	}
}
