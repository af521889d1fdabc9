using System;
using System.Collections.Generic;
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
        /// The stage's size, its width and height in world units.
        /// </summary>
        [Category("Config")]
        public Vector2 StageSize { get; set; }

        /// <summary>
        /// How near on x the camera must come to the stage before a pan to it ends (plus 2 units).
        /// </summary>
        [Category("Config")]
        public Vector2 FlashPoint { get; set; }

        /// <summary>
        /// The four level-edge corners the stage shows, by index.
        /// </summary>
        [Category("Config")]
        public List<int> LevelEdgeCornerIndices { private get; set; }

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
    }
}
