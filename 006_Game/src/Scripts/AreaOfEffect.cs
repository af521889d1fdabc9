/*
 * Places a set of effect areas on the board and passes its settings to an area evaluation
 * selector. While State is Position and RandomizePosition is on, every update moves each area to a
 * random whole-unit spot on the board. The scoring and tile-collection delegates are each accepted
 * once. UpdateAreaEvaluationSelector then copies them, with the area settings, into the selector's
 * data, so both setters must run before it. That method also subscribes to stage changes, and
 * OnReady is raised from that subscription.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Scripts.Conditions;
using CategoryAttribute = System.ComponentModel.CategoryAttribute;
using System.Linq;
using System.Reactive.Linq;
using Game.Scripts.Extensions;
using Game.Scripts.Stages;
using System;

namespace Game.Scripts
{
    [Component("Scripts/Area of Effect")]
    public class AreaOfEffect : Component
    {
        /// <summary>
        /// Idle is 0, so it is the default state; OnUpdate acts only on Position.
        /// </summary>
        public enum AreaOfEffectState
        {
            Idle = 0,
            Position,
            PickTiles,
            Ready
        }

        public IReadOnlyList<Tile> AffectedTiles { get; }

        private const string kConfigCategory = "Config";

        [Category(kConfigCategory)]
        public string AreaTemplateName { private get; set; }

        [Category(kConfigCategory)]
        public bool RandomizePosition { private get; set; }

        [Category(kConfigCategory)]
        public bool RandomizePositionX { private get; set; }

        [Category(kConfigCategory)]
        public bool RandomizePositionY { private get; set; }

        [Category(kConfigCategory)]
        [VisibleIf(nameof(RandomizePosition))]
        public int NumberOfAreas { private get; set; }

        [Category(kConfigCategory)]
        [VisibleIf(nameof(RandomizePosition))]
        public int NumberOfPositionsToTry { private get; set; }

        [Category(kConfigCategory)]
        [VisibleIf(nameof(RandomizePosition))]
        public bool ObjectiveTileApproach { private get; set; }

        [Category(kConfigCategory)]
        public bool DiscardAreasAround { private get; set; } = false;


        /// <summary>
        /// Defaults to 2 and appears in the editor only while DiscardAreasAround is set.
        /// </summary>
        [Category(kConfigCategory)]
        [VisibleIf(nameof(DiscardAreasAround))]
        public float DiscardAreaDistance { private get; set; } = 2;

        public AreaOfEffectState State { get; private set; }


        private Level level;
        /// <summary>
        /// The selector data receives this same list instance, so it sees any later change to the
        /// areas.
        /// </summary>
        private readonly List<GameObject> areas = new List<GameObject>();
        private System.Func<TapLogic.Cluster, float> scoringFunction = null;
        private System.Func<IEnumerable<Tile>> collectAvailableTilesFunction = null;
        public IReadOnlyList<TapLogic.Cluster> AffectedTilesInClusters { private set; get; }

        public IReadOnlyList<GameObject> SelectedAreas { get; private set; }
        public AreaEvaluationSelector AreaEvaluationSelector { private get; set; } = null;
        public event Action OnReady;

        public override void OnStart()
        {
            base.OnStart();
            
        }

        public override void OnStop()
        {
            base.OnStop();

        }

        /// <summary>
        /// Positions are rolled again on every frame for as long as the state stays Position.
        /// </summary>
        public override void OnUpdate()
        {
            if (State == AreaOfEffectState.Position)
            {
                if (RandomizePosition)
                {
                    this.RandomizeAreaPositions();
                }
            }
        }

        public override void OnPostUpdate()
        {
            base.OnPostUpdate();
        }

        public override void OnActivate()
        {
        }

        /// <summary>
        /// The first non-null function is kept and later calls are ignored; passing null leaves the
        /// slot open for a later call.
        /// </summary>
        public void SetScoringFunction(Func<TapLogic.Cluster, float> scoringFunction)
        {
            if (this.scoringFunction == null)
            {
                this.scoringFunction = scoringFunction;
            }
        }

        public void SetCollectTilesFunction(Func<IEnumerable<Tile>> collectAvailableTilesFunction)
        {
            if (this.collectAvailableTilesFunction == null)
            {
                this.collectAvailableTilesFunction = collectAvailableTilesFunction;
            }
        }

        private void OnStageTransitionFinished(Stage stage)
        {
            OnReady?.Invoke();
        }

        /// <summary>
        /// Needs AreaEvaluationSelector to be set, because its Data is read right away. The
        /// reference is cleared at the end, so a second call would fail.
        /// </summary>
        private void UpdateAreaEvaluationSelector()
        {
            var skillTemplateData = AreaEvaluationSelector.Data;
            skillTemplateData.Areas = this.areas;
            skillTemplateData.NumberOfAreas = this.NumberOfAreas;
            skillTemplateData.DiscardAreasAround = this.DiscardAreasAround;
            skillTemplateData.DiscardAreaDistance = this.DiscardAreaDistance;
            skillTemplateData.ScoringFunction = this.scoringFunction;
            skillTemplateData.CollectAvailableTilesFunction = this.collectAvailableTilesFunction;
            // Skip(1) drops the first value from the stage stream, so OnReady fires only on later
            // stage notifications; if level is null, no subscription is made and OnReady never
            // fires.
            this.level?.StageManager.ObserveCurrentStage().Skip(1).Subscribe(this.OnStageTransitionFinished);
            this.AreaEvaluationSelector = null;
        }

        // Area of Effect Template Utils
        private void RandomizeAreaPositions()
        {
            // The X and Y flags work independently, and each loop moves every area.
            if (this.RandomizePositionX)
            {
                foreach (var area in this.areas)
                {
                    // The range goes one unit past a centered fit on each side; for example, Size
                    // 10 and width 4 give -5+2-1 = -4 up to 5-2+1 = 4.
                    var minPositionX = -Level.Size / 2 + area.Bounds.Width / 2 - 1;
                    var maxPositionX = Level.Size / 2 - area.Bounds.Width / 2 + 1;
                    var positionX = MathUtils.RandomNextFloat(minPositionX, maxPositionX);
                    var localPosition = area.LocalPosition;
                    // Flooring snaps the random value to a whole unit.
                    localPosition.X = (positionX).Floor();
                    area.LocalPosition = localPosition;
                }
            }

            if (this.RandomizePositionY)
            {
                foreach (var area in this.areas)
                {
                    // The top bar height is left out of the vertical span. For example, Size 10,
                    // bar 2 and height 2 give -(8)/2+1 = -3 up to 4-1 = 3.
                    var minPositionY = -1 * (Level.Size - InterfaceManager.TopBarHeight) / 2 + area.Bounds.Height / 2;
                    var maxPositionY = (Level.Size - InterfaceManager.TopBarHeight) / 2 - area.Bounds.Height / 2;
                    var positionY = MathUtils.RandomNextFloat(minPositionY, maxPositionY);
                    var localPosition = area.LocalPosition;
                    // After flooring, the value is shifted by the top bar's Y adjustment.
                    localPosition.Y = (positionY).Floor() - InterfaceManager.GetTopBarYAdjustment();
                    area.LocalPosition = localPosition;
                }
            }
        }
    }
}
