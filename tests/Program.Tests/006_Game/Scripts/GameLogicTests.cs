using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Game.BoardEffects;
using Game.Components;
using Game.LevelEnd;
using Game.Scripts;
using Game.Scripts.Conditions;
using Game.Scripts.Events;
using Game.Scripts.Spawning;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// The game logic of a loaded level counts the moves down, its move goal
	/// follows, the level collects a tapped tile's cluster (the one that holds it now) and a
	/// collection goal counts its collectables, a tile leaving the board is announced to the event hub once as removed (a
	/// collected one as a discarded one), a tile added to a frozen board is frozen too,
	/// reaching the goal wins the level once (a later move, the last one too, neither counts nor
	/// loses it; the board effects restore the board as it ends, and a tile newly selected stays
	/// highlighted even when highlights hide later than they show), the last move fails it, moves
	/// bought then let the player play on, and giving up ends it; the tile spawner spawns at its
	/// waiting points once the level's requirements are hidden, again at a point its ball has
	/// left, and at the next stage's once the stage transition is over.
	/// </summary>
	[Collection("Start")]
	public class GameLogicTests
	{
		/// <summary>
		/// A level as its scene holds it: the event hub and the sound player, the board (not started: its start builds
		/// the scene from the level's templates), the fail condition on the moves, the victory
		/// condition (no goal yet), the level end and the game logic, run until the level has loaded;
		/// what the scene holds besides is set up before it has.
		/// </summary>
		internal static GameLogic LoadLevel(GameApplication application, int moves, Action scene = null)
		{
			var world = application.World;
			var events = new GameObject(world, "Events");
			world.Root.AddChild(events);
			events.AddComponent<EventManager>();
			events.AddComponent<AudioController>();

			var board = new GameObject(world, "Level") { Enabled = false };
			world.Root.AddChild(board);
			board.AddComponent<Level>();
			board.AddComponent<LevelEndSequence>().ScreenToShow = new HierarchyPath("Screens/LevelEnd");

			var fail = new GameObject(world, "Fail");
			var movesLeft = new GameObject(world, "Moves");
			fail.AddChild(movesLeft);
			movesLeft.AddComponent<MoveCounterCondition>().TargetAmount = moves;
			world.Root.AddChild(fail);
			var victory = new GameObject(world, "Victory");
			world.Root.AddChild(victory);

			var logicObject = new GameObject(world, "GameLogic");
			world.Root.AddChild(logicObject);
			var logic = logicObject.AddComponent<GameLogic>();
			logic.FailCondition = fail.AddComponent<ConditionHandler>();
			logic.VictoryCondition = victory.AddComponent<ConditionHandler>();
			logic.MoveCounter = new Pint(moves);
			scene?.Invoke();
			RunOut(logicObject.GetComponent<Coroutine>());
			return logic;
		}

		/// <summary>
		/// A tile as its template makes it: with the material it is drawn with and its body on
		/// the physics board.
		/// </summary>
		internal static Tile NewTile(Ixtarex.Engine.World world, string name)
		{
			var tileObject = new GameObject(world, name);
			tileObject.AddComponent<MaterialComponent>();
			tileObject.AddComponent<RigidBody2D>();
			return tileObject.AddComponent<Tile>();
		}

		/// <summary>
		/// Tiles the world's clusterizer holds in one cluster.
		/// </summary>
		internal static List<Tile> NewCluster(GameApplication application, int size)
		{
			var clusterizerObject = new GameObject(application.World, "Clusterizer");
			application.World.Root.AddChild(clusterizerObject);
			var clusterizer = clusterizerObject.AddComponent<Clusterizer>();
			var tiles = Enumerable.Range(0, size).Select(i => NewTile(application.World, "Leaf" + i)).ToList();
			var cluster = new Cluster(Time.Zero, ClusterProviderType.OnTapCluster, tiles[0]);
			foreach (var tile in tiles)
			{
				cluster.AddElement(new ClusterElement { Tile = tile });
				clusterizer.OverrideTileCluster(tile, cluster);
			}
			return tiles;
		}

		/// <summary>
		/// A loaded level's board with the object its tiles are held under.
		/// </summary>
		internal static Level LoadBoard(GameApplication application)
		{
			var level = LoadLevel(application, 20).Level;
			level.GameObject.AddChild(new GameObject(application.World, "Tiles"));
			level.GameObject.Find("Tiles").AddComponent<TilesParent>();
			return level;
		}

		/// <summary>
		/// The level's victory goal: collecting its leaf, which counts for the number given.
		/// </summary>
		internal static CollectionCounter AddLeafGoal(GameApplication application, GameLogic logic, int numForWin)
		{
			var leaf = NewTile(application.World, "leaf");
			leaf.CounterTag = "leaf";
			leaf.NumForWin = numForWin;
			var counter = leaf.GameObject.AddComponent<CollectionCounter>();
			logic.Level.GameObject.AddChild(leaf.GameObject);
			var goalObject = new GameObject(application.World, "Goal") { Enabled = false };
			logic.VictoryCondition.GameObject.AddChild(goalObject);
			goalObject.AddComponent<TileCollectionCondition>().SubTileTypeToCollect = new List<string> { "leaf" };
			goalObject.Enabled = true;
			return counter;
		}

		/// <summary>
		/// Runs the action with frames a tenth of a second long, as the board's waits count them.
		/// </summary>
		internal static void InTenthSecondFrames(Action action)
		{
			Time frame = Time.DeltaTime;
			try
			{
				Time.DeltaTime = 0.1f;
				action();
			}
			finally
			{
				Time.DeltaTime = frame;
			}
		}

		internal static void RunOut(Coroutine coroutine)
		{
			for (int frame = 0; frame < 10 && !coroutine.Task.IsCompleted; frame++)
				coroutine.OnUpdate();
		}

		/// <summary>
		/// Runs the level's delayed collections and the tiles' waits for ten frames, started as on
		/// a running board (a tile under the board that is not started is not started itself).
		/// </summary>
		internal static void RunCollections(IEnumerable<Tile> tiles)
		{
			var level = Game.Components.Find.First<Level>().GameObject;
			foreach (var coroutine in tiles.Select(t => t.GameObject).Prepend(level).SelectMany(o => o.GetComponents<Coroutine>()).ToList())
			{
				coroutine.OnStart();
				RunOut(coroutine);
			}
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
				var tile = NewTile(application.World, "Tile");

				tile.OnPointerDown();

				Assert.True(logic.IsLevelStarted);
				Assert.True(tile.IsBeingCollected);
				Assert.Equal(new[] { tile }, collected);
				Assert.Equal(19, logic.MovesCount);
				Assert.Equal(1, logic.MoveCounterCondition.Progress);
				Assert.Equal(1, movesEnded);
			});
		}

		[Fact]
		public void TheLastTappedMoveIsCountedOnceAndEndsAsAMoveThatFailsTheLevel()
		{
			GameRun.InWorld(application =>
			{
				var logic = LoadLevel(application, 1);
				int movesEnded = 0;
				logic.OnMoveEnded += () => movesEnded++;

				NewTile(application.World, "Tile").OnPointerDown();

				Assert.Equal(0, logic.MovesCount);
				Assert.Equal(1, movesEnded);
				Assert.True(logic.IsLevelEnded);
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
					var tile = NewTile(application.World, tag);
					tile.CounterTag = tag;
					tile.NumForWin = numForWin;
					var counter = tile.GameObject.AddComponent<CollectionCounter>();
					counter.Enabled = counts;
					board.AddChild(tile.GameObject);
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
		public void ReachingTheGoalWinsTheLevelOnceWithTheMovesLeftAndLaterMovesNeitherCountNorLoseIt()
		{
			GameRun.InWorld(application =>
			{
				var logic = LoadLevel(application, 2);
				logic.CampaignLevelSettings = new CampaignLevelSettings();
				var counter = AddLeafGoal(application, logic, 2);
				var finished = new List<LevelFinishedEventArgs>();
				logic.WhenLevelFinished.Subscribe(finished.Add);
				var endings = new List<LevelEndSequence>();
				logic.OnLevelEnding += endings.Add;
				EventManager.Instance.AddListener<LevelEndSequence>(endings.Add);

				logic.Move(null);
				counter.Count("leaf", 2);
				// The last move, tapped once the goal is reached.
				NewTile(application.World, "Tile").OnPointerDown();
				foreach (var coroutine in logic.GameObject.GetComponents<Coroutine>().Skip(1).ToList())
					RunOut(coroutine);

				Assert.True(logic.IsLevelEnded);
				Assert.NotNull(logic.LevelEndSequence);
				Assert.Equal(new[] { logic.LevelEndSequence, logic.LevelEndSequence }, endings);
				Assert.Equal(1, logic.MovesCount);
				Assert.True(Assert.Single(finished).Success);
				Assert.NotNull(logic.GameObject.Find("Screens/LevelEnd").GetComponent<ViewController>());
			});
		}

		[Fact]
		public void AsTheLevelEndsTheBoardEffectsRestoreTheRadialFadeToTheLevelsOpacity()
		{
			GameRun.InWorld(application =>
			{
				var logic = LoadLevel(application, 20);
				// The board effects beside the game logic, as the level's scene holds them: the
				// level edge (not started: its start builds the edge meshes), the board fader, the
				// radial fader over its fade's material, and the highlights.
				var board = logic.GameObject;
				var edge = new GameObject(application.World, "Edge") { Enabled = false };
				board.AddChild(edge);
				edge.AddComponent<LevelEdgeMeshGenerator>();
				board.AddComponent<BoardFader>();
				var radialFade = new GameObject(application.World, "RadialFade");
				radialFade.AddComponent<MaterialComponent>().Material = new Material();
				var radial = (Component)Activator.CreateInstance(typeof(BoardFader).Assembly.GetType("Game.BoardEffects.RadialFader"), true);
				radial.GetType().GetProperty("BackgroundRadialFade").SetValue(radial, radialFade);
				board.AddComponent(radial);
				board.AddComponent<TileHighlightManager>();
				board.AddComponent<BoardEffectManager>().RadialOpacityTarget = 0.3f;
				var opacity = radialFade.GetComponent<MaterialComponent>().GetMaterialParameter("Opacity");
				opacity.SetValue(0.8f);
				logic.CampaignLevelSettings = new CampaignLevelSettings();
				var counter = AddLeafGoal(application, logic, 1);

				logic.Move(null);
				counter.Count("leaf", 1);

				Assert.True(logic.IsLevelEnded);
				Assert.Equal(0.3f, opacity.GetFloat());
			});
		}

		[Fact]
		public void ANewlySelectedTileStaysLitWhenHighlightsHideLaterThanTheyShow()
		{
			GameRun.InWorld(application =>
			{
				var board = new GameObject(application.World, "Board");
				application.World.Root.AddChild(board);
				var highlights = board.AddComponent<TileHighlightManager>();
				// Tiles as their template makes them: drawn with their material, with their light-up
				// over a highlight mesh.
				Tile HighlightableTile(string name)
				{
					var tile = NewTile(application.World, name);
					tile.GameObject.GetComponent<MaterialComponent>().Material = new Material();
					var mesh = new GameObject(application.World, "Highlight");
					mesh.AddComponent<MaterialComponent>().Material = new Material { Name = "highlight" };
					tile.GameObject.AddChild(mesh);
					tile.GameObject.AddComponent<TileLightUp>();
					return tile;
				}
				var origin = HighlightableTile("Origin");
				var selected = HighlightableTile("Selected");

				// Shown after 0.1 s, hidden after 0.5 s.
				highlights.SetSelection(origin, new List<Tile> { origin, selected }, 0f, 1f, 0f, 0.1f, 0.5f, 0f);
				// The board's waits run side by side, a frame at a time, as the world runs them.
				var waits = board.GetComponents<Coroutine>().ToList();
				InTenthSecondFrames(() =>
				{
					for (int frame = 0; frame < 20; frame++)
						waits.ForEach(wait => wait.OnUpdate());
					selected.TileLightUp.OnUpdate();
				});

				Assert.True(selected.GameObject.Find("Highlight").Enabled);
			});
		}

		[Fact]
		public void ATileJoinsTheBoardOnceUnderItsTilesAndLeavesItAnnouncedOnceWhenDestroyedOrDiscarded()
		{
			GameRun.InWorld(application =>
			{
				var level = LoadBoard(application);
				var tilesObject = level.GameObject.Find("Tiles");
				var added = new List<Tile>();
				level.OnTileAdded += added.Add;
				var removed = new List<Tile>();
				EventManager.Instance.OnTileRemoved += removed.Add;
				var tile = NewTile(application.World, "Leaf");

				level.AddTile(tile);
				level.AddTile(tile);
				Assert.Same(tilesObject, tile.GameObject.Parent);
				Assert.Equal(new[] { tile }, level.AllTiles);
				Assert.Equal(new[] { tile }, added);

				tile.GameObject.Destroy();
				Assert.Empty(level.AllTiles);

				// A discard takes the tile off the board, then destroys its object.
				var discarded = NewTile(application.World, "Stone");
				level.AddTile(discarded);
				level.SilentDiscardTile(discarded);
				Assert.Empty(level.AllTiles);
				Assert.Equal(new[] { tile, discarded }, removed);
			});
		}

		[Fact]
		public void CollectingATileMarksItsClustersProviderWithTheTapAndALoneTileIsIgnored()
		{
			GameRun.InWorld(application =>
			{
				var level = LoadLevel(application, 20).Level;
				var tiles = NewCluster(application, 3);

				level.CollectTile(NewTile(application.World, "Lone"), Time.Zero, ClusterProviderType.Tap);
				Assert.False(level.IsCollecting);

				level.CollectTile(tiles[1], Time.FromSeconds(0.2), ClusterProviderType.Tap);
				Assert.True(level.IsCollecting);
				Assert.True(tiles[1].TileProvider.IsCollected);
				Assert.Equal(ClusterProviderType.Tap, tiles[1].TileProvider.ProviderType);
				Assert.Equal(Time.FromSeconds(0.2), tiles[1].TileProvider.Delay);
				RunCollections(tiles);
			});
		}

		[Fact]
		public void ATileIsCollectedThroughTheClusterThatHoldsItNowAsItsOwnProvider()
		{
			GameRun.InWorld(application =>
			{
				var level = LoadLevel(application, 20).Level;
				// Its provider type is asked (as the bush's tile collector asks it) before it joins a cluster.
				var lone = NewTile(application.World, "Lone");
				Assert.Equal(ClusterProviderType.None, lone.ClusterProviderType);
				var moved = NewCluster(application, 2);
				List<Tile> Regroup(params Tile[] tiles)
				{
					var cluster = new Cluster(Time.Zero, ClusterProviderType.OnTapCluster, tiles[0]);
					foreach (var tile in tiles)
					{
						cluster.AddElement(new ClusterElement { Tile = tile });
						Game.Components.Find.First<Clusterizer>().OverrideTileCluster(tile, cluster);
					}
					return tiles.ToList();
				}

				var joined = Regroup(lone, NewTile(application.World, "Next0"));
				level.CollectTile(lone, Time.Zero, ClusterProviderType.Tap);
				Assert.True(lone.TileProvider.IsCollected);
				RunCollections(joined);

				// A tile the board took out of its cluster into a new one: the new one, collected
				// through it, is its root provider's own cluster and passes no source cluster.
				var regrouped = Regroup(moved[1], NewTile(application.World, "Next1"));
				var sources = new List<Cluster>();
				var collect = moved[1].OnCollected;
				moved[1].OnCollected = (tile, source) => { sources.Add(source); collect(tile, source); };
				level.CollectTile(moved[1], Time.Zero, ClusterProviderType.Tap);
				RunCollections(regrouped);
				Assert.Equal(new Cluster[] { null }, sources);
			});
		}

		[Fact]
		public void ATapOnAClusteredTileCollectsItsClusterAsTheTapAndIsOneMovedAndCountedMove()
		{
			GameRun.InWorld(application =>
			{
				var logic = LoadLevel(application, 20);
				var tiles = NewCluster(application, 2);
				var moved = new List<Tile>();
				EventManager.Instance.OnMoved += moved.Add;

				tiles[1].OnPointerDown();

				Assert.True(logic.Level.IsCollecting);
				Assert.Equal(ClusterProviderType.Tap, tiles[1].TileProvider.ProviderType);
				Assert.Equal(new[] { tiles[1] }, moved);
				Assert.Equal(19, logic.MovesCount);
				Assert.Equal(1, logic.MoveCounterCondition.Progress);
				RunCollections(tiles);
			});
		}

		[Fact]
		public void ATappedClustersTilesAreCollectedWhenTheirDelaysPassThenTheInputIsFree()
		{
			GameRun.InWorld(application =>
			{
				Time frame = Time.DeltaTime;
				try
				{
					Time.DeltaTime = 0.1f;
					var level = LoadLevel(application, 20).Level;
					var input = new GameObject(application.World, "Input").AddComponent<InputHandler>();
					var tiles = NewCluster(application, 3);
					var cluster = tiles[0].Cluster;
					tiles[2].Cluster.First(e => e.Tile == tiles[2]).CollectionDelay = Time.FromSeconds(1);
					var collected = new List<Cluster>();
					level.OnClusterCollected += collected.Add;

					tiles[1].OnPointerDown();
					RunCollections(tiles);
					Assert.True(tiles[0].IsBeingCollected);
					Assert.False(tiles[2].IsBeingCollected);
					Assert.True(input.IsBlocked);

					RunCollections(tiles);
					Assert.True(tiles[2].IsBeingCollected);
					Assert.Equal(new[] { cluster }, collected);
					Assert.False(level.IsCollecting);
					Assert.False(input.IsBlocked);
				}
				finally
				{
					Time.DeltaTime = frame;
				}
			});
		}

		[Fact]
		public void AOneTileClusterIsCollectedAndFreesTheInput()
		{
			GameRun.InWorld(application =>
			{
				var level = LoadLevel(application, 20).Level;
				var collected = new List<Cluster>();
				level.OnClusterCollected += collected.Add;
				var lone = NewCluster(application, 1);
				var cluster = lone[0].Cluster;

				lone[0].OnPointerDown();
				RunCollections(lone);

				Assert.Equal(new[] { cluster }, collected);
				Assert.False(level.IsInputBlocked);
			});
		}

		[Fact]
		public void AClusterWhoseTileIsDestroyedBeforeItsDelayIsCollectedWithoutItAndFreesTheInput()
		{
			GameRun.InWorld(application => InTenthSecondFrames(() =>
			{
				var level = LoadLevel(application, 20).Level;
				var collected = new List<Cluster>();
				level.OnClusterCollected += collected.Add;
				var tiles = NewCluster(application, 3);
				var cluster = tiles[0].Cluster;
				tiles[2].Cluster.First(e => e.Tile == tiles[2]).CollectionDelay = Time.FromSeconds(0.2);

				tiles[0].OnPointerDown();
				tiles[2].GameObject.Destroy();
				RunCollections(tiles);

				Assert.True(tiles[1].IsBeingCollected);
				Assert.Equal(new[] { cluster }, collected);
				Assert.False(level.IsInputBlocked);
			}));
		}

		[Fact]
		public void ACollectedTileTellsTheHubAndItsGoalWhenItsCollectionAnimationStartsAndEnds()
		{
			GameRun.InWorld(application =>
			{
				var logic = LoadLevel(application, 20);
				logic.CampaignLevelSettings = new CampaignLevelSettings();
				var tiles = NewCluster(application, 2);
				tiles[1].CounterTag = "leaf";
				tiles[1].GameObject.AddComponent<CollectionCounter>();
				logic.Level.GameObject.AddChild(tiles[1].GameObject);
				var goalObject = new GameObject(application.World, "Goal") { Enabled = false };
				application.World.Root.AddChild(goalObject);
				var goal = goalObject.AddComponent<TileCollectionCondition>();
				goal.SubTileTypeToCollect = new List<string> { "leaf" };
				goalObject.Enabled = true;
				var started = new List<string>();
				var ended = new List<string>();
				EventManager.Instance.OnTileCollectionAnimationStarted += started.Add;
				EventManager.Instance.OnTileCollectionAnimationComplete += ended.Add;
				int fulfilled = 0;
				goal.TileConditionFulfilled += _ => fulfilled++;

				tiles[0].OnPointerDown();
				RunCollections(tiles);

				Assert.Equal(2, started.Count);
				Assert.Equal(2, ended.Count);
				Assert.Equal(1, fulfilled);
			});
		}

		[Fact]
		public void ATapWhileAClusterIsBeingCollectedIsRefusedAndATapAfterItIsTaken()
		{
			GameRun.InWorld(application =>
			{
				var logic = LoadLevel(application, 20);
				var tiles = NewCluster(application, 3);

				tiles[0].OnPointerDown();
				tiles[1].OnPointerDown();
				Assert.Equal(19, logic.MovesCount);

				RunCollections(tiles);
				NewTile(application.World, "Lone").OnPointerDown();
				Assert.Equal(18, logic.MovesCount);
			});
		}

		[Fact]
		public void ARefusedTapLeavesItsTileUncollected()
		{
			GameRun.InWorld(application =>
			{
				LoadLevel(application, 20);
				var tiles = NewCluster(application, 2);
				var lone = NewTile(application.World, "Lone");
				var collected = new List<Tile>();
				tiles[0].OnPointerDown();
				EventManager.Instance.OnTileCollected += (t, _) => collected.Add(t);

				lone.OnPointerDown();
				RunCollections(tiles);

				Assert.True(lone.CanBeCollected());
				Assert.DoesNotContain(lone, collected);
			});
		}

		[Fact]
		public void ATappedClustersTilesLeaveTheBoardOnceCollected()
		{
			GameRun.InWorld(application =>
			{
				var level = LoadBoard(application);
				var tiles = NewCluster(application, 3);
				tiles.ForEach(t => level.AddTile(t));
				var removed = new List<Tile>();
				EventManager.Instance.OnTileRemoved += removed.Add;

				tiles[1].OnPointerDown();
				RunCollections(tiles);

				Assert.Empty(level.AllTiles);
				Assert.Equal(tiles, removed);
				Assert.All(tiles, t => Assert.True(t.GameObject.Destroyed));
			});
		}

		[Fact]
		public void ATileAddedToTheBoardWhileItIsFrozenIsFrozenToo()
		{
			GameRun.InWorld(application =>
			{
				var level = LoadBoard(application);
				var tile = NewTile(application.World, "Leaf");
				var body = tile.GameObject.AddComponent<RigidBody2D>();

				new Game.Scripts.Shuffling.BoardFreezer().FreezeBoard();
				level.AddTile(tile);

				Assert.False(body.Enabled);
			});
		}

		[Fact]
		public void TheLastMoveFailsTheLevelWithTheLevelEndScreenAndLaterMovesDoNotCount()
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
				Assert.True(logic.IsLevelEnded);
				Assert.Equal(0, logic.MovesCount);

				logic.Move(null);
				RunOut(logic.GameObject.GetComponents<Coroutine>().Last());

				Assert.True(logic.IsLevelEnded);
				Assert.Equal(0, logic.MovesCount);
				Assert.False(Assert.Single(finished).Success);
				Assert.NotNull(logic.GameObject.Find("Screens/LevelEnd").GetComponent<ViewController>());
			});
		}

		[Fact]
		public void GivingUpALevelInPlayEndsItOnceAsLostAndItsLastMoveNeitherCountsNorLosesItAgain()
		{
			GameRun.InWorld(application =>
			{
				var logic = LoadLevel(application, 2);
				var finished = new List<LevelFinishedEventArgs>();
				logic.WhenLevelFinished.Subscribe(finished.Add);
				logic.Move(null);

				logic.GiveUp();
				// The last move, tapped once the level is given up.
				NewTile(application.World, "Tile").OnPointerDown();
				foreach (var coroutine in logic.GameObject.GetComponents<Coroutine>().ToList())
					RunOut(coroutine);

				Assert.True(logic.IsLevelEnded);
				Assert.Equal(1, logic.MovesCount);
				Assert.False(Assert.Single(finished).Success);
			});
		}

		[Fact]
		public void MovesBoughtAfterTheLastMoveLetThePlayerMoveOnFromTheBoughtAmount()
		{
			GameRun.InWorld(application =>
			{
				var logic = LoadLevel(application, 2);
				logic.Move(null);
				logic.Move(null);
				Assert.True(logic.IsLevelEnded);

				logic.MoveCounterCondition.PurchaseMoves(5);
				logic.Move(null);

				Assert.False(logic.IsLevelEnded);
				Assert.Equal(4, logic.MovesCount);
			});
		}

		[Fact]
		public void TheSpawnerSpawnsAtItsWaitingPointsOnceTheRequirementsAreHiddenAndAfterEachStageTransition()
		{
			GameRun.InWorld(application =>
			{
				var world = application.World;
				var level = LoadLevel(application, 20).Level;
				// A stage's spawning point, waiting for a tile (started by hand: the board's own
				// start builds the scene).
				SpawningPoint NewPoint(string stageName, bool withArea = false)
				{
					var stage = new GameObject(world, stageName);
					level.GameObject.AddChild(stage);
					var point = stage.AddComponent<SpawningPoint>();
					if (withArea)
						point.Collider = stage.AddComponent<BoxCollider2D>();
					point.TileTypesToSpawn = new List<SpawningPoint.TileSettings> { new SpawningPoint.TileSettings { TileType = "BallRed", Weight = 1 } };
					point.OnStart();
					return point;
				}
				var first = NewPoint("Stage1", withArea: true);
				var spawnerObject = new GameObject(world, "Spawner");
				world.Root.AddChild(spawnerObject);
				var spawner = spawnerObject.AddComponent<TileSpawner>();
				var spawned = new List<SpawningPoint>();
				spawner.OnSpawning = spawned.Add;
				var balls = new List<Tile>();
				spawner.OnTileCreated = balls.Add;
				spawner.OnPostUpdate();
				Assert.Empty(spawned);

				EventManager.Instance.UI_OnLevelRequirementsHidden();
				spawner.OnPostUpdate();
				Assert.Equal(new[] { first }, spawned);

				// Its ball falls through the point's area and leaves it.
				var area = first.GameObject.GetComponent<BoxCollider2D>();
				var ball = balls[0].GameObject.GetComponent<Collider2D>();
				area.InvokeTriggerEnter2D(ball);
				spawner.OnPostUpdate();
				Assert.Equal(new[] { first }, spawned);
				area.InvokeTriggerExit2D(ball);
				spawner.OnPostUpdate();
				Assert.Equal(new[] { first, first }, spawned);

				// The first point now holds its next ball; the next stage's point waits for one.
				var next = NewPoint("Stage2");
				EventManager.Instance.OnStageTransitionFinished(null);
				spawner.OnPostUpdate();
				Assert.Equal(new[] { first, first, next }, spawned);
			});
		}
	}
}
