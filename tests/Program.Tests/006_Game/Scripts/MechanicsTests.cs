using System.Collections.Generic;
using Game;
using Game.Components;
using Game.DataTables;
using Game.Scripts;
using Game.Scripts.BasketWithBerriesMechanic;
using Game.Scripts.BasketWithBerriesMechanic.LidComponents;
using Game.Scripts.ColorMixerLevelMechanic;
using Game.Scripts.Conditions;
using Game.Scripts.Events;
using Game.Scripts.MagicBookLevelMechanic;
using Game.Scripts.Shuffling;
using Game.Scripts.Shuffling.ShuffleMethods;
using Game.Scripts.Spawning;
using Game.SocialEvents;
using Game.SocialEvents.ConcreteEvents;
using Ixtarex.Engine;
using Program.Tests.GameModel;
using Xunit;
using static Game.Utils.BallColorUtils;
using LidData = Game.Scripts.BasketWithBerriesMechanic.LidComponents.Data;
using LidUI = Game.Scripts.BasketWithBerriesMechanic.LidComponents.UI;
using BushAnimation = Game.Scripts.RaspberryBush.AnimationController;
using BasketAnimation = Game.Scripts.BasketWithBerriesMechanic.BasketWithBerriesComponents.AnimationController;
using BasketCollector = Game.Scripts.BasketWithBerriesMechanic.BasketWithBerriesComponents.Collector;
using FulfillObserver = Game.Scripts.BasketWithBerriesMechanic.BasketWithBerriesComponents.FulfillObserver;
using RaspberryBush = Game.Scripts.RaspberryBush.RaspberryBush;
using BushSpawner = Game.Scripts.RaspberryBush.Spawner;
using BushTileCollector = Game.Scripts.RaspberryBush.TileCollector;
using Fan = Game.Scripts.Fan.Fan;
using FanAnimationPlayer = Game.Scripts.Fan.AnimationPlayer;

namespace Program.Tests.GameBoard
{
	/// <summary>
	/// The level mechanics on a started board: the colour mixer's tanks take the collected
	/// balls of their colour, the force field follows the bodies in its trigger, the basket's lid
	/// opens, closes and ticks with the collections of its goal, the basket is collected once both
	/// its lids' goals are met, a fan's hit turns its belt on and turns its blades every so many
	/// hits, the magic book's shuffle
	/// gives the input back once its tiles are shuffled, and a hit raspberry bush shows its next
	/// clip (each in turn), queues its content and taps its tile.
	/// </summary>
	[Collection("Start")]
	public class MechanicsTests
	{
		/// <summary>
		/// Red needs 2 balls and blue needs 3. Three red taps leave red at 2 and full. The green
		/// tap matches neither tank. The mixer is not full because blue is still at 0.
		/// </summary>
		[Fact]
		public void ATappedBallFillsTheColourMixersTankOfItsColourOnly()
		{
			GameRun.InWorld(application =>
			{
				GameLogicTests.LoadLevel(application, 20);
				var world = application.World;
				// The object stays disabled until the tanks, prioritizer and ColorMixer are all
				// attached and InitFromData has run, so the mixer starts with its wiring complete.
				var mixerObject = new GameObject(world, "ColorMixer") { Enabled = false };
				world.Root.AddChild(mixerObject);
				// Each tank gets the fader, colour handler and tick animator it reads. A single
				// AnimatorHandler fills both the fade-in and fade-out tick slots.
				Tank NewTank(string name)
				{
					var tankObject = new GameObject(world, name);
					mixerObject.AddChild(tankObject);
					var tank = tankObject.AddComponent<Tank>();
					tank.LabelTextFader = tankObject.AddComponent<LabelTextFader>();
					tank.MaterialBallColorHandler = tankObject.AddComponent<MaterialBallColorHandler>();
					var tick = tankObject.AddComponent<AnimatorHandler>();
					tick.Animator = tankObject.AddComponent<EmbeddedAnimatorComponent>();
					tank.TickMarkFadeInAnimatorHandler = tick;
					tank.TickMarkFadeOutAnimatorHandler = tick;
					return tank;
				}
				mixerObject.AddComponent<BallCollectPrioritizer>();
				var red = NewTank("Left");
				var blue = NewTank("Right");
				var mixer = new ColorMixer
				{
					TankLeft = red,
					TankRight = blue,
					Mix = mixerObject.AddComponent<Mix>(),
					Repainter = mixerObject.AddComponent<Repainter>(),
					BallCollectAnimationHandler = mixerObject.AddComponent<AnimatorHandler>(),
					Data = new ColorMixerData
					{
						TankLeftBallColor = BallColor.Red,
						TankLeftRequiredBallCount = 2,
						TankRightBallColor = BallColor.Blue,
						TankRightRequiredBallCount = 3,
						MixBallColor = BallColor.Purple,
						RepaintTargetBallCount = 4,
					},
				};
				mixerObject.AddComponent(mixer);
				// The counts asserted below follow from this Data: red is full at 2, and blue
				// would need 3.
				mixer.InitFromData();
				mixerObject.Enabled = true;

				// Makes a tile whose Tag names its colour and presses it, so the board collects a
				// ball of that colour.
				void Tap(string tag)
				{
					var ball = GameLogicTests.NewTile(world, tag);
					ball.GameObject.AddComponent<Tag>().TagName = tag;
					ball.OnPointerDown();
				}
				Tap("BallRed");
				Tap("BallGreen");
				Tap("BallRed");
				Tap("BallRed");

				// The third red tap does not push red past its required 2.
				Assert.Equal(2u, red.CurrentBallCount);
				Assert.True(red.IsFull);
				Assert.Equal(0u, blue.CurrentBallCount);
				Assert.False(mixer.IsFull);

				// A stopped prioritizer (its level gone) hands no more balls on.
				mixerObject.GetComponent<BallCollectPrioritizer>().Destroy();
				// A blue ball matches the right tank, yet that tank stays at 0 once the
				// prioritizer is destroyed.
				Tap("BallBlue");
				Assert.Equal(0u, blue.CurrentBallCount);
			});
		}

		[Fact]
		public void TheForceFieldFollowsTheBodiesInItsTriggerAndLetsThemGoWhenItStops()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
			RigidBody2D NewBody(string name, out Collider2D collider)
			{
				var ball = new GameObject(name);
				collider = ball.AddComponent<CircleCollider2D>();
				return ball.AddComponent<RigidBody2D>();
			}
			var inside = NewBody("Inside", out var insideCollider);
			var comer = NewBody("Comer", out var comerCollider);
			var fieldObject = new GameObject("Field") { Enabled = false };
			var area = fieldObject.AddComponent<BoxCollider2D>();
			var field = fieldObject.AddComponent<ForceField>();
			var entered = new List<RigidBody2D>();
			var exited = new List<RigidBody2D>();
			field.OnBodyEntered += entered.Add;
			field.OnBodyExited += exited.Add;
			// This body enters while the field is disabled, yet it still comes first in the
			// entered list once the field is enabled.
			area.InvokeTriggerEnter2D(insideCollider);

			fieldObject.Enabled = true;
			area.InvokeTriggerEnter2D(comerCollider);
			Assert.Equal(new[] { inside, comer }, entered);

			area.InvokeTriggerExit2D(insideCollider);
			Assert.Equal(new[] { inside }, exited);

			// Disabling the field reports an exit for the body still inside, so comer follows
			// inside in the exited list.
			fieldObject.Enabled = false;
			Assert.Equal(new[] { inside, comer }, exited);
		}

		[Fact]
		public void TheLidOpensWithTheFirstCollectionClosesAfterTheLastAndTicksWhenItsGoalIsMet()
		{
			GameRun.InWorld(application =>
			{
				var logic = GameLogicTests.LoadLevel(application, 20);
				// The level gets fresh campaign settings with a berry tag entry before the lid is
				// added.
				logic.CampaignLevelSettings = new CampaignLevelSettings();
				logic.CampaignLevelSettings.Tags["berry"] = "berry";
				var world = application.World;
				var lidObject = new GameObject(world, "Lid");
				world.Root.AddChild(lidObject);
				var animator = lidObject.AddComponent<EmbeddedAnimatorComponent>();
				// The goal object is never enabled; its condition only gives the lid the tile type
				// it watches.
				var conditionObject = new GameObject(world, "Goal") { Enabled = false };
				world.Root.AddChild(conditionObject);
				var condition = conditionObject.AddComponent<TileCollectionCondition>();
				condition.TileTypeToCollect = "berry";
				lidObject.AddComponent(new Lid
				{
					Data = new LidData { TileCollectionCondition = condition },
					UI = new LidUI(),
					AnimationController = new AnimationController
					{
						Animator = animator,
						OpenLidClipName = "open",
						CloseLidClipName = "close",
						ShowCheckmarkClipName = "tick",
					},
				});
				var events = EventManager.Instance;

				// The lid opens on the first started berry collection and stays open while any is
				// unfinished: 2 started, 1 completed, still open; 2 completed, it closes.
				events.OnTileCollectionAnimationStarted("berry");
				Assert.True(animator.IsPlayingClip("open"));
				events.OnTileCollectionAnimationStarted("berry");
				events.OnTileCollectionAnimationComplete("berry");
				Assert.True(animator.IsPlayingClip("open"));
				events.OnTileCollectionAnimationComplete("berry");
				Assert.True(animator.IsPlayingClip("close"));

				// A fulfilment for another tile type leaves the close clip playing; only the lid's
				// own type plays the tick.
				events.Trigger(typeof(TileConditionFulfilled), "leaf");
				Assert.True(animator.IsPlayingClip("close"));
				events.Trigger(typeof(TileConditionFulfilled), "berry");
				Assert.True(animator.IsPlayingClip("tick"));
			});
		}

		[Fact]
		public void TheBasketIsCollectedOnceBothItsLidsGoalsAreMet()
		{
			GameRun.InWorld(application =>
			{
				var level = GameLogicTests.LoadBoard(application);
				Game.Components.Find.First<GameLogic>().CampaignLevelSettings = new CampaignLevelSettings();
				var world = application.World;
				// A leaf tile needing one collection, with its counter, is placed under the level
				// so the leaf goal has something to count.
				var leaf = GameLogicTests.NewTile(world, "leaf");
				leaf.CounterTag = "leaf";
				leaf.NumForWin = 1;
				var counter = leaf.GameObject.AddComponent<CollectionCounter>();
				level.GameObject.AddChild(leaf.GameObject);
				TileCollectionCondition Goal(string tag)
				{
					var goalObject = new GameObject(world, "Goal") { Enabled = false };
					world.Root.AddChild(goalObject);
					var goal = goalObject.AddComponent<TileCollectionCondition>();
					goal.SubTileTypeToCollect = new List<string> { tag };
					goalObject.Enabled = true;
					return goal;
				}
				var basketObject = new GameObject(world, "Basket") { Enabled = false };
				world.Root.AddChild(basketObject);
				// The animator is left stopped, so a later 'collect' check can only pass on a new
				// play.
				var animator = basketObject.AddComponent<EmbeddedAnimatorComponent>();
				animator.Play("collect");
				animator.Stop();
				var basketTile = GameLogicTests.NewTile(world, "BasketTile");
				level.AddTile(basketTile);
				basketObject.AddComponent(new BasketWithBerries
				{
					FulfillObserver = new FulfillObserver { LeftCondition = Goal("leaf"), RightCondition = Goal("stone") },
					Collector = new BasketCollector { Tile = basketTile },
					AnimationController = new BasketAnimation { Animator = animator, CollectClipName = "collect" },
				});
				basketObject.Enabled = true;
				var events = EventManager.Instance;

				// The event alone does nothing while no leaf has been counted: the clip does not
				// play and the basket tile stays on the board.
				events.Trigger(typeof(TileConditionFulfilled), "leaf");
				Assert.False(animator.IsPlayingClip("collect"));
				Assert.Contains(basketTile, level.AllTiles);

				// After one leaf is counted, the same event plays 'collect' and removes the basket
				// tile from the level's tiles.
				counter.Count("leaf", 1);
				events.Trigger(typeof(TileConditionFulfilled), "leaf");
				Assert.True(animator.IsPlayingClip("collect"));
				Assert.DoesNotContain(basketTile, level.AllTiles);
			});
		}

		[Fact]
		public void AHitFanTurnsItsBeltOnAndTurnsItsBladesOnceItsHitCountIsReached()
		{
			Stubs.NativeStandIn.Map(typeof(GameObject).Assembly);
			var belt = new GameObject("Belt") { Enabled = false };
			var fanObject = new GameObject("Fan");
			var animator = fanObject.AddComponent<EmbeddedAnimatorComponent>();
			var played = new List<string>();
			// Records the clip names the animator is asked to play through its gowirePlayAnimation
			// event.
			animator.EventHandlers += (sender, e) =>
			{
				if (e.Name == "gowirePlayAnimation")
					played.AddRange(e.Arguments);
			};
			var fan = fanObject.AddComponent<Fan>();
			// With TurnOnHitCount at 2, the first hit enables the belt and plays nothing. The
			// second plays one clip, 'slow', the second name in the list.
			fan.TurnOnHitCount = 2;
			fan.ConveyorBeltGameObject = belt;
			fan.AnimationPlayer = new FanAnimationPlayer { Animator = animator, AnimationClipNames = new List<string> { "still", "slow", "fast" } };

			fan.Hit(Game.Scripts.TapLogic.ClusterProviderType.User);
			Assert.True(belt.Enabled);
			Assert.Empty(played);

			fan.Hit(Game.Scripts.TapLogic.ClusterProviderType.User);
			Assert.Equal(new[] { "slow" }, played);
		}

		/// <summary>
		/// The book's animator (its built ones wait for art): it shows nothing.
		/// </summary>
		class StillShuffleAnimator : ShuffleAnimatorBase
		{
			/// <summary>
			/// Ends at once, so the shuffle coroutine goes straight on to finishing.
			/// </summary>
			protected override System.Collections.IEnumerator Animate(IDictionary<Tile, ShuffleChange> changes)
			{
				yield break;
			}
		}

		[Fact]
		public void TheMagicBooksShuffleBlocksTheInputUntilItsTilesAreShuffled()
		{
			GameRun.InWorld(application =>
			{
				var bookObject = new GameObject(application.World, "MagicBook") { Enabled = false };
				application.World.Root.AddChild(bookObject);
				var input = bookObject.AddComponent<InputHandler>();
				var controller = bookObject.AddComponent<ShuffleController>();
				controller.AreaCollider = bookObject.AddComponent<BoxCollider2D>();
				bookObject.AddComponent<OrderedShuffle>();
				bookObject.AddComponent<StillShuffleAnimator>();
				// Both the shuffle method and the animator are reached through ReferenceContainers
				// that point at components on the book's own object.
				controller.ShuffleMethod = new ReferenceContainer<IShuffleMethod> { Component = bookObject.GetComponent<OrderedShuffle>() };
				controller.ShuffleAnimator = new ReferenceContainer<IShuffleAnimator> { Component = bookObject.GetComponent<StillShuffleAnimator>() };
				bookObject.Enabled = true;

				// Shuffle blocks the book's input handler at once. The block ends only after the
				// coroutine it started has been run to its end.
				controller.Shuffle();
				Assert.True(input.IsBlocked);

				GameLogicTests.RunOut(bookObject.GetComponent<Coroutine>());
				Assert.False(input.IsBlocked);
			});
		}
	
		[Fact]
		public void AHitRaspberryBushShowsItsNextClipQueuesItsContentAndTapsItsTile()
		{
			GameRun.InWorld(application =>
			{
				var logic = GameLogicTests.LoadLevel(application, 20);
				var world = application.World;
				// The offline 'berries' event, with tile type berry, sits on the lives object's
				// SEMComponent, and the collectibles manager is given a one-item table. Spawn
				// requests are caught in a list and reported as done.
				var (_, lives) = LifeManagerTests.AddLives(application);
				var berries = new CollectionEvent();
				// TileTypeToSpawn is set through reflection on its property.
				typeof(CollectionEvent).GetProperty(nameof(berries.TileTypeToSpawn)).SetValue(berries, "berry");
				lives.GameObject.AddComponent<SEMComponent>().SaveData.OfflineEvents["berries"] = berries;
				var collectibles = new GameObject(world, "Collectibles");
				logic.GameObject.AddChild(collectibles);
				collectibles.AddComponent<EventManager>();
				collectibles.AddComponent<CollectiblesManager>().ItemDataTable = DataTableTests.AddTable<ItemDataTable>(application,
					@"[ { ""Id"": ""berry"", ""EnabledInSpawner"": true, ""SpawnTag"": ""berry"" } ]");
				var spawned = new List<ItemData>();
				collectibles.AddComponent<CollectibleSpawnHandler>().on_request_spawn_collectible = item => { spawned.Add(item); return true; };

				var bushObject = new GameObject(world, "Bush") { Enabled = false };
				world.Root.AddChild(bushObject);
				var animator = bushObject.AddComponent<EmbeddedAnimatorComponent>();
				var clips = new List<string> { "full", "picked", "bare" };
				// Each clip is played once and the animator stopped, so it starts idle with all
				// three clips in turn.
				clips.ForEach(clip => animator.Play(clip));
				animator.Stop();
				var tile = GameLogicTests.NewTile(world, "BushTile");
				var bush = new RaspberryBush
				{
					AnimationController = new BushAnimation { Animator = animator, AnimationClipNames = clips },
					Spawner = new BushSpawner { SpawnPoints = new List<GameObject> { new GameObject(world, "SpawnPoint") }, SpawnCount = 2 },
					TileCollector = new BushTileCollector { Tile = tile, CollectionDelay = Time.Zero },
				};
				bushObject.AddComponent(bush);
				bushObject.Enabled = true;

				// The first hit moves from 'full' to 'picked'; no item has spawned yet.
				bush.Hit(tile.ClusterProviderType);
				Assert.True(animator.IsPlayingClip("picked"));
				Assert.Empty(spawned);

				// The tile is tapped once the delay has passed and it has settled: a move, after
				// which the board spawns the first of the two queued items.
				var lateUpdate = (ISystem)global::Game.Services.Get<UpdateService>();
				lateUpdate.OnUpdate(0.1);
				lateUpdate.OnUpdate(0.1);
				Assert.Equal(19, logic.MovesCount);
				Assert.Single(spawned);

				// Its later hits show its other clips in turn, the last one too, then the first.
				bush.Hit(tile.ClusterProviderType);
				Assert.True(animator.IsPlayingClip("bare"));
				bush.Hit(tile.ClusterProviderType);
				// After 'bare', the last clip, the next hit wraps back to the first, 'full'.
				Assert.True(animator.IsPlayingClip("full"));
			});
		}
	}
}
