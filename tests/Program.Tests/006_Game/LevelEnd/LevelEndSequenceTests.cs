/*
 * Drives the level-end sequence inside a headless world: a level is loaded through the game logic
 * helpers, the level-end object is put together component by component, and the goal is reached by
 * a move and then a leaf count. The bombing tests write temporary object templates to disk and
 * pump the application's context until the expected explosions come or five seconds pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Game.Components;
using Game.DataTables;
using Game.Inventories;
using Game.LevelEnd;
using Game.Rewards;
using Game.Scripts;
using Game.Scripts.Conditions;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Program.Tests.GameBoard;
using Program.Tests.GameModel;
using Xunit;

namespace Program.Tests.LevelEnd
{
	/// <summary>
	/// Reaching a level's goal starts its level-end sequence, which turns the moves left into
	/// the level-end bombing, shows the confetti and gives the player the level's pool rewards;
	/// on its start the action points carried on the board become the pool's one currency reward.
	/// </summary>
	[Collection("Start")]
	public class LevelEndSequenceTests
	{
		[Fact]
		public void ReachingTheGoalStartsTheLevelEndWithTheMovesLeftAndGivesThePoolRewards()
		{
			GameRun.InWorld(application =>
			{
				var player = RewardFacadeTests.AddPlayer(application);
				player.AddComponent<RewardFacade>();
				var logic = GameLogicTests.LoadLevel(application, 4);
				logic.CampaignLevelSettings = new CampaignLevelSettings();
				var levelEnd = new GameObject(application.World, "LevelEnd");
				application.World.Root.AddChild(levelEnd);
				levelEnd.AddComponent<AudioManager>();
				levelEnd.AddComponent<TargetCellGeneratorAfterLevel>();
				// The bombing sits on the same object as the sequence; the assertion below expects
				// the sequence to expose this very instance.
				var bombing = levelEnd.AddComponent<LevelEndBombing>();
				var sequence = levelEnd.AddComponent<LevelEndSequence>();
				logic.PoolRewards.Add(new QuantifiedReward(new CharacterData { Id = "hero" }, 1));

				ReachTheGoal(application, logic);

				Assert.True(logic.Level.LevelEnd);
				Assert.Same(bombing, sequence.LevelEndBombing);
				Assert.NotNull(levelEnd.Find("LevelEndConfetti").GetComponent<LevelEndConfetti>());
				// The pool's one hero reward ends as an amount of 1 in the player's inventory once
				// the goal is reached.
				Assert.Equal(1, (int)player.GetComponent<Inventory>().Items[new CharacterData { Id = "hero" }]);
			});
		}

		[Fact]
		public void TheActionPointsCarriedOnTheBoardBecomeTheLevelsOnlyCurrencyRewardAndOtherCurrencyIsGivenAtOnce()
		{
			GameRun.InWorld(application =>
			{
				var player = RewardFacadeTests.AddPlayer(application);
				var economy = player.AddComponent<Economy>();
				player.AddComponent<RewardFacade>();
				// 12 action points are stored under the persisted board key before the level
				// loads; the pool's action points reward of 3 is expected to come out with this 12
				// instead.
				PersistenceManager.Local.Set(StorageKeys.PersistedPTSBoard, 12);
				var logic = GameLogicTests.LoadLevel(application, 4);
				logic.PoolRewards.Add(new QuantifiedReward(new Currency(CurrencyType.GOLD), 5));
				logic.PoolRewards.Add(new QuantifiedReward(new Currency(CurrencyType.ActionPoints), 3, enums.GameSource.PointsBoard));
				var levelEnd = new GameObject(application.World, "LevelEnd");
				application.World.Root.AddChild(levelEnd);

				// Only the sequence is added and no goal is reached: its start alone is expected
				// to pay out the gold and rewrite the pool.
				levelEnd.AddComponent<LevelEndSequence>();

				// The 5 gold reaches the economy at once and leaves the pool, so the single entry
				// left is the action points.
				Assert.Equal(5, economy.GetBalance(CurrencyType.GOLD));
				var points = Assert.Single(logic.PoolRewards);
				Assert.Equal(CurrencyType.ActionPoints, ((Currency)points.Reward).Type);
				Assert.Equal(12, points.Amount);
			});
		}

		/// <summary>
		/// A move, then the level's one leaf goal is reached.
		/// </summary>
		static void ReachTheGoal(GameApplication application, GameLogic logic)
		{
			var counter = GameLogicTests.AddLeafGoal(application, logic, 1);
			// Move(null) spends one of the level's moves, so the level end sees one move fewer
			// than were loaded.
			logic.Move(null);
			counter.Count("leaf", 1);
		}

		/// <summary>
		/// A template of an object with the components, written where the template manager reads
		/// it; the level end's own instantiation is its first read.
		/// </summary>
		static string WriteTemplate(string name, params Type[] components)
		{
			var list = new TArray("Components");
			for (int i = 0; i < components.Length; i++)
				list.SetNode(i.ToString(), new TObject(new TValue(TNode.TypeName, components[i].FullName)));
			// A random file name in the temp folder gives each written template a file of its own.
			var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".tx");
			new TObject(new TValue(TNode.TypeName, typeof(GameObject).FullName), new TValue("Name", name), list).Save(path);
			return path;
		}

		/// <summary>
		/// A level of four moves whose scene holds the level end: its bombing, set by the level's
		/// data to place one bomb and one rocket, with their templates and the flyer's, the board cells, the
		/// dispenser, the play field, and the sequence (given).
		/// </summary>
		static LevelEndSequence LoadLevelWithBombing(GameApplication application, Time dispenseTime, out GameLogic logic)
		{
			logic = GameLogicTests.LoadLevel(application, 4);
			logic.CampaignLevelSettings = new CampaignLevelSettings();
			var tiles = new GameObject(application.World, "Tiles");
			logic.Level.GameObject.AddChild(tiles);
			tiles.AddComponent<TilesParent>();
			tiles.AddComponent<RectTransform>();
			logic.Level.AddTile(GameLogicTests.NewTile(application.World, "Leaf"));
			var levelEnd = new GameObject(application.World, "LevelEnd");
			application.World.Root.AddChild(levelEnd);
			levelEnd.AddComponent<AudioManager>();
			levelEnd.AddComponent<AspectPlayground>();
			levelEnd.AddComponent<EffectManager>();
			var cells = levelEnd.AddComponent<TargetCellGeneratorAfterLevel>();
			// A 6 by 6 grid of cells of size 1 for the target cell generator.
			cells.Columns = 6;
			cells.Rows = 6;
			cells.CellSize = 1;
			var dispenser = new GameObject(application.World, "Dispenser");
			levelEnd.AddChild(dispenser);
			dispenser.AddComponent<InGameDispenser>();
			dispenser.AddComponent<Dispatcher>().StartPosition = dispenser;
			var bombing = levelEnd.AddComponent<LevelEndBombing>();
			// The counts are applied from a template object onto the component: one bomb and one
			// rocket.
			new TObject(new TValue("BombCount", 1), new TValue("RocketCount", 1)).ApplyTo(bombing);
			bombing.BombTemplateName = WriteTemplate("Bomb", typeof(RectTransform), typeof(Watcher), typeof(CommonScope));
			bombing.RocketTemplateName = WriteTemplate("Rocket", typeof(RectTransform), typeof(Watcher), typeof(CommonScope));
			bombing.FlyerTemplateName = WriteTemplate("Flyer", typeof(RectTransform));
			// Time.Zero lets the flyers go out at once; the skip test passes ten seconds so that
			// nothing has been set off yet when it skips.
			bombing.DispenseTimeOffset = dispenseTime;
			return levelEnd.AddComponent<LevelEndSequence>();
		}

		[Fact]
		public void TheMovesLeftBecomeABombAndARocketOnTheBoardThatTheDispensersFlyersSetOff()
		{
			GameRun.InWorld(application =>
			{
				var bombing = LoadLevelWithBombing(application, Time.Zero, out var logic).LevelEndBombing;
				int exploded = 0;
				bombing.OnBombExploded += (sender, args) => exploded++;

				ReachTheGoal(application, logic);
				var clock = Stopwatch.StartNew();
				// The loop is pumped by hand; the five-second cap stops a bombing that never
				// explodes from hanging the test, and the assertion below then fails with the
				// count reached.
				while (exploded < 2 && clock.ElapsedMilliseconds < 5000)
					application.Context.Update();

				Assert.Equal(2, exploded);
				// Four moves, one spent in ReachTheGoal, leave three, which here give one bomb and
				// then one rocket, in that order.
				Assert.Equal(new[] { "Bomb", "Rocket" }, bombing.ClusterList.Select(cluster => cluster.Data.Item1.Name));
				Assert.All(bombing.ClusterList, cluster =>
				{
					// Each cluster's object hangs under the play field transform, and its Watcher
					// holds the Flyer object as a parameter.
					Assert.Same(Game.Components.Find.First<AspectPlayground>().PlayFieldTransform, cluster.Data.Item1.Transform.Parent);
					Assert.Equal("Flyer", ((GameObject)cluster.Data.Item1.GetComponent<Watcher>().GetParam("Flyer")).Name);
				});
			});
		}

		[Fact]
		public void OneMoveLeftBecomesOneBombAndNoRocket()
		{
			GameRun.InWorld(application =>
			{
				var bombing = LoadLevelWithBombing(application, Time.Zero, out var logic).LevelEndBombing;
				// Two moves here plus the one in ReachTheGoal spend three of the four, leaving one
				// move, which gives only the bomb.
				logic.Move(null);
				logic.Move(null);

				ReachTheGoal(application, logic);

				Assert.Equal(new[] { "Bomb" }, bombing.ClusterList.Select(cluster => cluster.Data.Item1.Name));
			});
		}

		[Fact]
		public void SkippingTheLevelEndTakesBackTheBombsNotYetSetOff()
		{
			GameRun.InWorld(application =>
			{
				var sequence = LoadLevelWithBombing(application, Time.FromSeconds(10), out var logic);
				ReachTheGoal(application, logic);

				// With a ten-second dispense offset and no update pumped, no cluster has gone off
				// when Skip runs.
				sequence.Skip();

				Assert.True(sequence.LevelEndBombing.Canceled);
				// Skipping marks the bombing canceled and destroys every cluster object it placed.
				Assert.All(sequence.LevelEndBombing.ClusterList, cluster => Assert.True(cluster.Data.Item1.Destroyed));
			});
		}
	}
}
