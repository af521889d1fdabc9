using System;
using System.Collections.Generic;
using System.Linq;
using Game.LevelEnd;
using Game.Scripts;
using Game.Scripts.Events;
using Game.Scripts.Shuffling;
using Game.Scripts.Stages;
using Game.Scripts.TapLogic;
using Game.Scripts.TileGenerators;
using Game.Utils;
using Ixtarex.Engine;
using Game.Characters;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Diagnostics;

namespace Game.Scripts.Spawning
{
    /// <summary>
    /// Spawns tiles at the active spawning points.
    /// </summary>
    [Component("Scripts/Spawning/Tile Spawner")]
    public partial class TileSpawner : Component
    {
        private DeferredAction onStarted;
        private Action<SpawningPoint> onSpawning;
        private EventManager eventManager;
        private Level level;
        private GameLogic gameLogic;
        private StagedLevel stagedLevel;
        private FailSafe failSafe;
        private CharacterManager characterManager;
        private CollectibleSpawnHandler collectibleSpawnHandler;
        private bool triggered;
        private int requiredBallCount;

        /// <summary>
        /// Gets or set an action that will be executed right after that this component is started.
        /// </summary>
        public DeferredAction OnStarted
        {
            set { onStarted = value; }
        }
        
        /// <summary>
        /// The level's tiles on the current stage inside its safe area, handed over by the level.
        /// </summary>
        public List<Tile> TilesOnStageInSafeArea { private get; set; }

        /// <summary>
        /// Called with each tile the spawner creates, so the level can take it in.
        /// </summary>
        public Action<Tile> OnTileCreated { private get; set; }

        /// <summary>
        /// The level data's first tile type, handed over by the level.
        /// </summary>
        public string FirstTileType { private get; set; }

        /// <summary>
        /// The currently active spawning points.
        /// </summary>
        public IEnumerable<SpawningPoint> ActiveSpawningPoints { get; private set; } = Enumerable.Empty<SpawningPoint>();
        
        /// <summary>
        /// The tile generator that has been used to generate the tiles to spawn.
        /// </summary>
        public CachedWeightedTileGenerator TileGenerator { get; private set; }
        
        /// <summary>
        /// Gets whether tiles are currently being spawned.
        /// </summary>
        public bool IsSpawning { get; private set; }
        
        /// <summary>
        /// Gets or sets a function that gets invoked when a tile gets spawned.
        /// </summary>
        public Action<SpawningPoint> OnSpawning
        {
            set { onSpawning = value; }
        }

        /// <summary>
        /// This method initializes all events needed.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            eventManager = EventManager.Instance;
            level = Game.Components.Find.First<Level>();
            
            // These four listeners must match the four removed in OnStop, method for method, or
            // a stopped spawner keeps reacting to level events.
            eventManager.AddListener<LevelEndSequence>(OnLevelEnding);
            eventManager.UI_OnLevelRequirementsHidden += OnLevelRequirementsHidden;
            eventManager.OnStageTransitionFinished += RefreshSpawningPointsWhenStageTransitionFinished;
            eventManager.OnStageTransitionFinished += TriggerWhenStageTransitionFinished;

            // Spawning points are refreshed before onStarted runs, so that action already sees
            // ActiveSpawningPoints and TileGenerator set.
            RefreshSpawningPoints();
            
            if(onStarted != null)
            {
                onStarted.Invoke();
                // Cleared after the call so the action runs once, even if the component is started
                // again.
                onStarted = null;
            }
        }
        
        /// <summary>
        /// This method releases all events needed.
        /// </summary>
        public override void OnStop() 
        {
            base.OnStop();
            
            eventManager.RemoveListener<LevelEndSequence>(OnLevelEnding);
            eventManager.UI_OnLevelRequirementsHidden -= OnLevelRequirementsHidden;
            eventManager.OnStageTransitionFinished -= RefreshSpawningPointsWhenStageTransitionFinished;
            eventManager.OnStageTransitionFinished -= TriggerWhenStageTransitionFinished;
            
            // Drops the handlers from the points subscribed most recently, the same set
            // RefreshSpawningPoints stored.
            UnsubscribeSpawningPointEvents(ActiveSpawningPoints);
        }
        
        public override void OnPostUpdate() 
        {
            base.OnPostUpdate();
            
            // The trigger flag stays set until UpdateSpawning finds a ball available, so a trigger
            // that arrives with no ball ready is retried on every post-update.
            if (triggered)
            {
                UpdateSpawning();
            }
        }
        
        /// <summary>
        /// This method happens when the end Level Event gets received, calls for Stop().
        /// </summary>
        /// <param name="sequence">The sent end Level Event.</param>
        private void OnLevelEnding(LevelEndSequence sequence)
        {
            Stop();
        }
        
        /// <summary>
        /// Listener for the level requirements being hidden.
        /// </summary>
        private void OnLevelRequirementsHidden()
        {
            Trigger();
            
            // Removed after the first call, so hiding the requirement list starts spawning only
            // once.
            eventManager.UI_OnLevelRequirementsHidden -= OnLevelRequirementsHidden;
        }

        /// <summary>
        /// Refreshes the active spawning points when a stage is fully loaded.
        /// </summary>
        /// <param name="stage">The stage whose transition just finished.</param>
        private void RefreshSpawningPointsWhenStageTransitionFinished(Stage stage)
        {
            RefreshSpawningPoints();
        }

        /// <summary>
        /// Refreshes the active spawning points.
        /// </summary>
        private void RefreshSpawningPoints()
        {
            var staged = new Staged<SpawningPoint>(level);
            // Only spawning points in visible stage children are collected; points whose
            // ShouldSpawn is false are dropped on the next line.
            var spawningPoints = staged.Visible.ToArray();
            var activeSpawningPoints = spawningPoints.Where(item => item.ShouldSpawn).ToArray();
            
            // Handlers come off the previous set before the new set gets them, so a point that
            // stays active is never subscribed twice.
            UnsubscribeSpawningPointEvents(ActiveSpawningPoints);
            SubscribeSpawningPointEvents(activeSpawningPoints);
            
            // A single generator is built from the possible tiles of every active point combined.
            // With no active points it gets an empty array.
            TileGenerator = new CachedWeightedTileGenerator(activeSpawningPoints.SelectMany(item => item.TileGenerator.GetPossibleTiles()).ToArray());
            ActiveSpawningPoints = activeSpawningPoints;
        }

        /// <summary>
        /// Subscribes all the needed events from each spawning point.
        /// </summary>
        /// <param name="spawningPoints">The spawning points to have events subscribed from.</param>
        private void SubscribeSpawningPointEvents(IEnumerable<SpawningPoint> spawningPoints)
        {
            foreach (var spawningPoint in spawningPoints)
            {
                spawningPoint.OnBallSpawned      += RecalculateRequiredBallCount;
                spawningPoint.OnClusterCollected += TriggerWhenClusterCollected;
                spawningPoint.OnSpecialTileClusterCollected   += TriggerWhenClusterCollected;
                if (spawningPoint.Collider != null)
                    spawningPoint.Collider.OnTriggerExit2D += TriggerWhenColliderLeftSpawningPoint;
            }
        }
        
        /// <summary>
        /// Unsubscribes all the events from each spawning point.
        /// </summary>
        /// <param name="spawningPoints">The spawning points to have events subscribed from.</param>
        private void UnsubscribeSpawningPointEvents(IEnumerable<SpawningPoint> spawningPoints)
        {
            foreach (var spawningPoint in spawningPoints)
            {
                spawningPoint.OnBallSpawned      -= RecalculateRequiredBallCount;
                spawningPoint.OnClusterCollected -= TriggerWhenClusterCollected;
                spawningPoint.OnSpecialTileClusterCollected   -= TriggerWhenClusterCollected;
                if (spawningPoint.Collider != null)
                    spawningPoint.Collider.OnTriggerExit2D -= TriggerWhenColliderLeftSpawningPoint;
            }
        }
        
        /// <summary>
        /// Recalculates required ball count every time a new ball is spawned.
        /// </summary>
        private void RecalculateRequiredBallCount()
        {
            // Counts the active points that currently have a ball available. A point with no ball
            // adds nothing.
            requiredBallCount = ActiveSpawningPoints.Count(item => item.IsBallAvailable);
        }
        
        /// <summary>
        /// Called when the player collected enough balls and needs more to continue playing.
        /// </summary>
        private void TriggerWhenClusterCollected(TapLogic.Cluster a)
        {
            Trigger();
            SubscribeTileAppearedEvent();
        }
        
        /// <summary>
        /// Called when the player collected a stage and moved to the next one.
        /// </summary>
        private void TriggerWhenStageTransitionFinished(Stage a)
        {
            Trigger();
        }
        
        /// <summary>
        /// Called when a ball collider left the spawning point's spawning area, after which we no longer need to
        /// wait for this ball to pass and we can spawn another one.
        /// </summary>
        private void TriggerWhenColliderLeftSpawningPoint(Collider2D a)
        {
            Trigger();
        }
        
        /// <summary>
        /// Triggers when Level End Sequence is resumed, but not when it starts.
        /// </summary>
        private void TriggerWhenLevelEndSequenceResumed(object sender, LevelEndStateChangedEventArgs args)
        {
            // A change out of Inactive is the start of the sequence and does not trigger. Only a
            // change from any other state counts as a resume.
            if (args.PreviousState != LevelEndState.Inactive)
            {
                Trigger();
            }
        }
        
        /// <summary>
        /// Stops spawning: a trigger still waiting is dropped.
        /// </summary>
        private void Stop()
        {
            triggered = false;
            IsSpawning = false;
        }

        /// <summary>
        /// Initiates spawning state.
        /// </summary>
        private void Trigger()
        {
            triggered = true;
        }
        
        /// <summary>
        /// Updates the state of spawning, and calls Spawn() method when necessary.
        /// </summary>
        private void UpdateSpawning()
        {
            // Spawn runs only when at least one active point has a ball. With zero, the flag stays
            // set and the check repeats next frame.
            var ballCount = ActiveSpawningPoints.Count(item => item.IsBallAvailable);
            if (ballCount > 0)
            {
                Spawn();
                // Cleared after Spawn, so one trigger produces one spawn.
                triggered = false;
            }
        }

        /// <summary>
        /// Spawns a tile at each active point that has a ball available.
        /// </summary>
        private void Spawn()
        {
            IsSpawning = true;
            foreach (var spawningPoint in ActiveSpawningPoints.Where(item => item.IsBallAvailable).ToArray())
                SpawnTile(spawningPoint);
            IsSpawning = false;
        }

        private void SpawnTile(SpawningPoint spawningPoint)
        {
            onSpawning?.Invoke(spawningPoint);
            var tile = BoardInitializer.TryInitializeTile(spawningPoint.GameObject.WorldPosition);
            if (tile == null)
                return;
            tile.SpawningPoint = spawningPoint;
            spawningPoint.SetActiveTile(false);
            OnTileCreated?.Invoke(tile);
        }

        /// <summary>
        /// Lays a static board out once, a tile at each spawning point of the level, then calls
        /// levelReady.
        /// </summary>
        public void SpawnStaticBoard(Game.DataTables.LevelData data, Action levelReady)
        {
            foreach (var spawningPoint in Game.Components.Find.First<Level>().GameObject.GetComponentsInChildren<SpawningPoint>())
                SpawnTile(spawningPoint);
            levelReady?.Invoke();
        }

        /// <summary>
        /// Listens, once, for the next tile to appear on the board: the spawn a collected cluster
        /// asked for.
        /// </summary>
        private void SubscribeTileAppearedEvent()
        {
            eventManager.OnTileAdded -= OnTileAppeared;
            eventManager.OnTileAdded += OnTileAppeared;
        }

        private void OnTileAppeared(Tile tile)
        {
            eventManager.OnTileAdded -= OnTileAppeared;
            RecalculateRequiredBallCount();
        }
    }
}
