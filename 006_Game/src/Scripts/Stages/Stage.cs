using System;
using System.Collections.Generic;
using System.Linq;
using Game.Scripts.BoardElements;
using Game.Scripts.Conditions;
using Game.Scripts.Conditions.StageConditions;
using Game.Scripts.Garland;
using Game.Scripts.Spawning;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Util;
using Ixtarex.Aspects;
using ConditionHandler = Game.Scripts.Conditions.ConditionHandler;
using Enum = System.Enum;
using CategoryAttribute = System.ComponentModel.CategoryAttribute;

namespace Game.Scripts.Stages
{
    public class Stage : Component
    {
        private bool followingStageFulfilled = false;

        private List<Tile> tilesOnStage;

        /// <summary>
        /// The attributes below repeat "Config" as a literal. That literal and this constant must
        /// stay equal for the properties to share one category.
        /// </summary>
        private const string kConfigCategory = "Config";

        private List<AxisBox2> stageAreaBoxes;

        private float lastTileRefreshTime;

        private bool tilesChanged;

        private bool stageAreaKnown;

        private bool fulfilled;

        private List<StageCondition> stageConditions;

        private const float refreshTilesOnStageThresholdSec = 0.4f;

        private Level level;


        [Category("Config")]
        public ConditionHandler.MatchConditionType MatchCondition
        {
            private get;
            set;
        }

        [Category("Config")]
        public GameObject StageArea
        {
            private get;
            set;
        }

        [Category("Config")]
        public bool CanBeFulfilledByFollowingStages
        {
            private get;
            set;
        }

        [Category("Config")]
        public CameraMode StageCameraMode
        {
            private get;
            set;
        }

        [Category("Config")]
        [Choice("Tags")]
        [EnabledIf("IsFollowingTileWithTag")]
        public string TargetTag
        {
            get;
            set;
        }

        [Category("Config")]
        public bool ClearTilesAfterLeave
        {
            private get;
            set;
        }

        [Category("Config")]
        public bool ClearObstaclesAfterLeave
        {
            private get;
            set;
        }

        [Category("Config")]
        public int AmountOfBalls
        {
            private get;
            set;
        }

        [Category("Config")]
        public int AmountOfBallsForTurtle
        {
            private get;
            set;
        }

        [Category("Config")]
        public bool EveryTileCountsAsBall
        {
            private get;
            set;
        }

        [Category("Config")]
        public bool ShowOnPreview
        {
            private get;
            set;
        }


        public bool Fulfilled => fulfilled;

        /// <summary>
        /// Exposed as a read-only interface, so callers cannot add or remove conditions through it.
        /// </summary>
        public IReadOnlyList<Condition> StageConditions => stageConditions;

        public List<SpawningPoint> SpawnerPoints
        {
            get;
            private set;
        }

        public event Action ConditionFulfilled;

        /// <summary>
        /// The transitions between the level's stages, as the event manager tells them.
        /// </summary>
        public event Action<Stage> TransitionStarted { add => EventManager.OnStageTransitionStarted += value; remove => EventManager.OnStageTransitionStarted -= value; }

        public event Action<Stage> TransitionFinished { add => EventManager.OnStageTransitionFinished += value; remove => EventManager.OnStageTransitionFinished -= value; }

        /// <summary>
        /// Set by what moves between the stages: whether the stage is in a transition, whether it
        /// is left (true) or entered, and how far (0 to 1) the transition goes.
        /// </summary>
        public bool IsTransitioning { get; set; }

        public bool TransitionInOut { get; set; }

        public float TransitionLength { get; set; }

        public Game.Scripts.Events.EventManager EventManager => Game.Scripts.Events.EventManager.Instance;

        /// <summary>
        /// The content of the staged level the stage belongs to.
        /// </summary>
        public StageContent Substate => GameObject.GetComponentInParent<StagedLevel>()?.LevelStageContent;

        /// <summary>
        /// Other code can set this, but only the stage reads it.
        /// </summary>
        public List<Tile> TilesOnWholseStage
        {
            private get;
            set;
        }

        /// <summary>
        /// Read through the EnabledIf attribute on TargetTag.
        /// </summary>
        private bool IsFollowingTileWithTag => StageCameraMode == CameraMode.FollowTileWithTag;

        /// <summary>
        /// Looks up the Level on this object or its parents on every read. Without a Level
        /// ancestor, reading TemplateEditorData throws. Choice("Tags") on TargetTag points
        /// here.
        /// </summary>
        private Dictionary<string, string> Tags => GameObject.GetComponentInParent<Level>().TemplateEditorData.Tags;

        public override void OnStart()
        {
        }

        public void StageActivated()
        {
        }

        protected override void OnDestroy()
        {
        }

        public void FollowingStageFulfilled()
        {
        }

        /// <summary>
        /// Activates or deactivates every child of the stage's game object, leaving those in
        /// <paramref name="unchanged"/> as they are.
        /// </summary>
        public void SetAllChildrenActive(bool active, ICollection<GameObject> unchanged = null)
        {
            foreach (var child in GameObject.Children)
            {
                if (unchanged == null || !unchanged.Contains(child))
                {
                    child.SetActive(active);
                }
            }
        }

        private void AddStageCondition(StageCondition condition)
        {
        }

        private void RefreshTilesOnStage(IEnumerable<Tile> tilesToCheck)
        {
        }

        private void StageConditionChanged()
        {
        }

        private void OnTileDiscarded(Tile tile)
        {
        }

        private void OnClusterCollected(Cluster obj)
        {
        }

        private void OnTileAdded(Tile newTile)
        {
        }

        private void OnTileRemoved(Tile newTile)
        {
        }

        /// <summary>
        /// FollowTileWithTag is the mode that enables TargetTag.
        /// </summary>
        public enum CameraMode
        {
            FollowTileWithTag,
            LockedToStage
        }

        /// <summary>
        /// The stage being played: the first stage in the world; null when there is none.
        /// </summary>
        public static Stage Instance => Game.Components.Find.First<Stage>();

        /// <summary>
        /// The camera that shows the stage; the level gives it its own camera.
        /// </summary>
        public CameraComponent Camera { get; set; }

        /// <summary>
        /// The stage's settings for the staged camera and level: its size (width and height in
        /// world units); how near on x the camera must come to it before a pan ends (plus 2
        /// units); the four level-edge corners it shows, by index; the wait before the showcase
        /// pan to it starts and the time the pan takes; whether it saves a checkpoint once
        /// fulfilled; whether the level's path of stages splits at it; whether it is set up for
        /// debugging (it then counts as fulfilled).
        /// </summary>
        [Category("Config")] public Vector2 StageSize { get; set; }
        [Category("Config")] public Vector2 FlashPoint { get; set; }
        [Category("Config")] public List<int> LevelEdgeCornerIndices { private get; set; }
        [Category("Config")] public Time WhenToStart { get; set; }
        [Category("Config")] public Time CameraShowcaseDuration { get; set; }
        [Category("Config")] public bool CheckPointed { get; set; }
        [Category("Config")] public bool Splitter { get; set; }
        [Category("Config")] public bool isDebugStage { get; set; }

        /// <summary>
        /// The stage's own camera, the camera among its children.
        /// </summary>
        public CameraComponent UniqueCamera => GameObject.GetComponentInChildren<CameraComponent>();

        public List<int> GetLevelEdges() => LevelEdgeCornerIndices;

        /// <summary>
        /// Where the camera stands to show the stage: the stage's position.
        /// </summary>
        public Vector3 GetLevelPosition() => GameObject.WorldPosition;

        /// <summary>
        /// Makes the stage's own camera the one that renders.
        /// </summary>
        public void EnableUniqueCamera()
        {
            UniqueCamera.Enabled = true;
            UniqueCamera.Main = true;
        }

        /// <summary>
        /// Fits the stage's camera to the stage: its aspect ratio is the stage's width over its
        /// height, when the stage has a size.
        /// </summary>
        public void UpdateProjection()
        {
            if (StageSize.y > 0)
                UniqueCamera.TargetAspectRatio = StageSize.x / StageSize.y;
        }

        private readonly List<GameCommand> commands = new List<GameCommand>();
        private readonly Dictionary<string, GameCommand> commandsByTrigger = new Dictionary<string, GameCommand>();

        /// <summary>
        /// The state the stage starts in (a FulfilledState for a stage that starts fulfilled).
        /// </summary>
        public object DefaultState { get; set; }

        /// <summary>
        /// Raised with each state the stage is set to.
        /// </summary>
        public event Action<object> OnStateChange;

        /// <summary>
        /// The stage on the nearest parent object, and the stages on the stage's child objects.
        /// </summary>
        public Stage parentStage => GameObject.Parent?.GetComponentInParent<Stage>();

        public List<Stage> childStages => GameObject.Children.Select(child => child.GetComponent<Stage>()).Where(stage => stage != null).ToList();

        public void SetFulfilled(bool fulfilled, object state)
        {
            this.fulfilled = fulfilled;
            OnStateChange?.Invoke(state);
        }

        /// <summary>
        /// The staged level has moved back before this stage: its children are turned off.
        /// </summary>
        public void onStageDeactivated()
        {
            SetAllChildrenActive(false);
        }

        /// <summary>
        /// The first T on the stage's object (unless includeStartInFind is false) or on any of
        /// its descendants.
        /// </summary>
        public T GetComponentInChildrenRecursive<T>(bool includeStartInFind = true) where T : Component
        {
            if (includeStartInFind)
                return GameObject.GetComponentInChildren<T>(true);
            return GameObject.Children.Select(child => child.GetComponentInChildren<T>(true)).FirstOrDefault(component => component != null);
        }

        /// <summary>
        /// Keeps the command to run on the trigger ("game_start"), at the place order gives among
        /// the stage's commands (after the others without one); the first command of each trigger
        /// is kept in memory for the stage.
        /// </summary>
        public void AddCommand(string trigger, GameCommand command, int order = -1)
        {
            commands.Insert(order < 0 ? commands.Count : Math.Min(order, commands.Count), command);
            if (!commandsByTrigger.ContainsKey(trigger))
                commandsByTrigger.Add(trigger, command);
            Game.StateMachine.InMemoryStorage.Set(this, commandsByTrigger);
        }

        /// <summary>
        /// Runs the command each time the event manager raises the game event it waits for.
        /// </summary>
        public void AddCommand(Game.Scripts.Events.EventManager eventManager, OnEventCommand command)
        {
            eventManager.OnGameEvent += eventName =>
            {
                if (eventName == command.EventName)
                    command.Execute();
            };
        }

        /// <summary>
        /// Runs the stage's commands in their order.
        /// </summary>
        public void RunCommands()
        {
            foreach (var command in commands.ToArray())
                command.Execute();
        }
    }
}
