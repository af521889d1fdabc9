/*
 * Runs a level made of ordered stages, keeping the current stage index and driving StagedCamera
 * through them. OnStart picks the first stage not yet fulfilled, restoring stored states and
 * wiring fulfilment handlers and clear filters. It then either sets up showcase commands on the
 * final stage or moves the camera to the current stage; in both cases the onStarted action is
 * passed on as the completion callback. SetStage moves forward along a path built from splitter
 * stages and their common ancestor, or moves backward while resetting states. isInTransition is
 * true while a camera move started by SetStage runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Game.Components;
using Game.SocialEvents.ConcreteEvents;
using Ixtarex.Util;
using Game.StateMachine;
using Ixtarex.Aspects;
using Ixtarex.CaptainPlanet;
using DebugAttribute = Ixtarex.Engine.UI.Diagnostics.DebugAttribute;

namespace Game.Scripts.Stages
{
    /// <summary>
    /// Used for levels that move the camera through stages. Uses <see cref="StagedCamera"/> to do the camera movements.
    /// </summary>
    public partial class StagedLevel : Component
    {
        /// <summary>
        /// Set true when SetStage starts a camera move and cleared by that move's completion
        /// callback.
        /// </summary>
        [Debug]
        private bool isInTransition;

        private bool IsInTransition
        {
            set => isInTransition = value;
        }

        /// <summary>
        /// Where the level's play is; the tap logic handles taps only during <see cref="Scripts.GameState.GamePlay"/>.
        /// </summary>
        public GameState GameState { get; set; }

        public IReadOnlyList<Stage> Stages => stages;
        /// <summary>
        /// ToArray copies the list, so callers get a snapshot that later changes do not affect.
        /// </summary>
        public IEnumerable<Stage> ShowcaseStages => showcaseStages.ToArray();

        /// <summary>
        /// These index the list directly, so NextStage throws on the last stage and PreviousStage
        /// throws on the first.
        /// </summary>
        public Stage CurrentStage => stages[currentStageIndex];
        public Stage NextStage => stages[currentStageIndex + 1];
        public Stage PreviousStage => stages[currentStageIndex - 1];

        /// <summary>
        /// The staged level this one sits in, if any, and this level's content.
        /// </summary>
        public StagedLevel ParentStage => GameObject.Parent?.GetComponentInParent<StagedLevel>();

        /// <summary>
        /// Created on first access and cached from then on.
        /// </summary>
        public StageContent LevelStageContent => levelStageContent ?? (levelStageContent = new StageContent(this));

        private StageContent levelStageContent;

        private List<Stage> stages;
        private List<Stage> showcaseStages;
        private StagedCamera camera;

        private int currentStageIndex;

        /// <summary>
        /// The index SetStage last moved to; comparing against it chooses the forward branch, the
        /// backward branch or no change.
        /// </summary>
        private int previousStageIndex;

        private InputBlockScope showcaseInputBlock;
        private InputBlockScope setStageInputBlock;

        private Clusterizer clusterizer;
        private StageClearer stageClearer;

        [Debug]
        [FastAccess]
        private DeferredAction onStarted;

        /// <summary>
        /// OnStart passes onStarted.Invoke as a completion callback, so this must be assigned
        /// before OnStart runs whenever stages exist.
        /// </summary>
        public DeferredAction OnStarted
        {
            set
            {
                onStarted = value;
                SetFastField(nameof(onStarted), onStarted);
                onStarted.ToRunAsync(nameof(StagedLevel) + " after " + nameof(Level.OnStart));
            }
        }

        private Game.Scripts.Events.EventManager eventManager;

        public override void OnStart()
        {
            clusterizer = GameObject.GetComponent<Clusterizer>();
            
            eventManager = GameObject.GetComponent<Game.Scripts.Events.EventManager>();

            stageClearer = GameObject.GetComponent<StageClearer>();

            camera = GameObject.GetComponentInParent<StagedCamera>();

            stages = new List<Stage>();
            showcaseStages = new List<Stage>();

            // Set before the showcase starts, so a tile search that has no callback does not begin
            // following a tile.
            camera.StartShowcaseUnderLevel = true;

            // Must run before the checks below, because it sets currentStageIndex and removes
            // nothing from the stage list.
            SetFirstUnfulfilledStage();

            if (camera != null)
            {
                camera.enabled = false;
            }

            // Hides every stage's children once the level requirements are hidden. The handler is
            // removed in OnDestroy, and removed right away when there is no showcase.
            eventManager.UI_OnLevelRequirementsHidden += OnLevelRequirementsHidden;

            if (stages.Count > 0)
            {
                if (showcaseStages.Count > 0)
                {
                    // The first showcase stage's camera and projection are prepared before the
                    // showcase commands run; onStarted then fires through the lerp command's
                    // onComplete.
                    showcaseStages[0].EnableUniqueCamera();
                    showcaseStages[0].UpdateProjection();
                    ShowcaseLevel(onStarted.Invoke);
                }
                else
                {
                    eventManager.UI_OnLevelRequirementsHidden -= OnLevelRequirementsHidden;
                    camera.MoveCameraToStage(stages[currentStageIndex],
                        onComplete: onStarted.Invoke);
                    // previousStageIndex now equals currentStageIndex, so the SetStage call below
                    // returns at once, and the camera move above does the work.
                    previousStageIndex = currentStageIndex;
                    SetStage(currentStageIndex);
                }
            }
        }

        private void OnLevelRequirementsHidden()
        {
            // Hides the children of every stage, including stages not yet reached.
            foreach (var stage in stages)
            {
                stage.SetAllChildrenActive(false);
            }
        }

        protected override void OnDestroy()
        {
            if (eventManager != null)
            {
                eventManager.UI_OnLevelRequirementsHidden -= OnLevelRequirementsHidden;
            }

            base.OnDestroy();
        }

        private void ShowcaseLevel(Action onComplete = null)
        {
            // Indexing the last stage requires a non-empty list; OnStart calls this only when
            // stages.Count is greater than 0.
            var finalStage = stages[stages.Count - 1];

            // With a single showcase stage, two game_start commands are queued on the final stage,
            // the camera lerp and the edge-glow hide. An event_start command tied to the event
            // manager is also added, and then the final stage's commands are run.
            if (showcaseStages.Count == 1)
            {
                camera.HorizontalFollowLock = true;

                var lerpCameraToCenterCommand = new LerpCameraToCenterCommand(showcaseStages[0],
                    whenToStart: showcaseStages[0].WhenToStart,
                    cameraLerpEndTime: showcaseStages[0].CameraShowcaseDuration,
                    onComplete: onComplete);

                var cliffEdgeMeshGenerator =
                    GameObject.GetComponent<LevelEdgeMeshGenerator>();

                // Only deactivates the level edge glow object when the command runs.
                void SpawnShipEdgesCommand()
                {
                    cliffEdgeMeshGenerator.LevelEdgeGlowObject.gameObject.SetActive(false);
                }

                var spawnSagaMapEdgesCommand = new OnCommandCommand("",
                    SpawnShipEdgesCommand, 0);
                finalStage.AddCommand("game_start", lerpCameraToCenterCommand);
                finalStage.AddCommand("game_start", spawnSagaMapEdgesCommand);

                var onEventStartCommand = new OnEventCommand(finalStage,
                    lerpCameraToCenterCommand, "event_start");
                
                finalStage.AddCommand(eventManager, onEventStartCommand);
                
                finalStage.RunCommands();
            }
            else
            {
                // With several showcase stages, the second-to-last one is taken out of stages and
                // serves as the lerp's end; for showcase stages A, B and C the end is B.
                var finalCamPosStage = showcaseStages[showcaseStages.Count - 2];
                stages.Remove(finalCamPosStage);

                var lerpCameraToCenterCommand = new LerpCameraToCenterCommand(showcaseStages[0],
                    showcaseStages[showcaseStages.Count - 2],
                    showcaseStages[0].WhenToStart,
                    startInstantAfterPrevious: true,
                    showcaseStages[0].CameraShowcaseDuration, onComplete: onComplete);
                finalStage.AddCommand("game_start", lerpCameraToCenterCommand, 0);
            }
        }

        private void SetFirstUnfulfilledStage()
        {
            //Find the stage that is not fulfilled and set as current
            var fulfilledStageIndex = 0;
            // currentStageIndex ends as the count of fulfilled stages. With stages 0 and 1
            // fulfilled and stage 2 not, it ends at 2.
            for (var i = 0; i < stages.Count; i++)
            {
                var stage = stages[i];

                var stateStream = InMemoryStorage.Get(stage, nameof(IStateStream)) as IStateStream;

                // The default state is written before the fulfilled check at the end of this
                // iteration.
                if (stage.DefaultState != null)
                {
                    stateStream?.SetState(stage.DefaultState);
                }

                // The local function captures this stage and the shared counter, so later state
                // changes keep advancing currentStageIndex by one each time.
                void SetStageAsFulfilled()
                {
                    fulfilledStageIndex++;
                    currentStageIndex = fulfilledStageIndex;
                    // In a debug scene the stage is counted but not marked fulfilled.
                    if (!GalraNia.GetDebugScene().useDebugScene)
                        stage.SetFulfilled(true, stage.DefaultState);
                    //set fulfilled so that the checkpoint manager resumes saving checkpoints
                    stage.OnStateChange += state =>
                    {
                        // Reacts only to a FulfilledState other than the default one, then
                        // advances, moves the camera and hides every stage's children.
                        if (state is FulfilledState && state != stage.DefaultState)
                        {
                            SetStageAsFulfilled();
                            SetStage(currentStageIndex);
                            OnLevelRequirementsHidden();
                        }
                    };
                }

                // A stored FulfilledState or the debug flag counts the stage as fulfilled.
                if (stateStream?.GetState<FulfilledState>() != null || stage.isDebugStage)
                {
                    SetStageAsFulfilled();
                }
            }

            stageClearer = GameObject.GetComponent<StageClearer>();
            // Each stage gets at most one clear filter: the break stops after the first command
            // entry that qualifies.
            stages.ForEach(s => {
                var stageClearSetter = new StageClearSetter(stageClearer, s);
                var x = InMemoryStorage.Get(s) as IReadOnlyDictionary<string, GameCommand>;
                if (x != null)
                    foreach (var serarchQuery in x)
                    {
                        var shouldCleared = serarchQuery.Key == "game_start";
                        // When the stage's default state is FulfilledState and it is checkpointed,
                        // every entry qualifies, so the first entry is used.
                        shouldCleared |= (s.DefaultState is FulfilledState && s.CheckPointed);
                        if (shouldCleared)
                        {
                            // The filter executes the command. It returns false only when clear is
                            // requested and the command fails; for example, clear true with a
                            // failed Execute gives false.
                            stageClearSetter.ClearCommandFilter.Add(clear => {
                                var clearedSuccessfully = serarchQuery.Value.Execute();
                                return !clear || clearedSuccessfully;
                            });
                            break;
                        }
                    }
            });
        }

        private void SetStage(int stageIndex)
        {
            IEnumerable<Stage> GetRange()
            {
                // Yields the stages from previousStageIndex up to stageIndex - 1; previous 2 and
                // stageIndex 5 yield 2, 3 and 4.
                var start = previousStageIndex;
                var count = stageIndex - previousStageIndex;

                for (var i = start; i < start + count; i++)
                {
                    yield return stages[i];
                }
            }

            //if the stage index did not change we skip changing
            if (previousStageIndex == stageIndex)
            {
                return;
            }

            var targetStage = stages[stageIndex];

            var targetStageStateStream = InMemoryStorage.Get(targetStage, nameof(IStateStream)) as IStateStream;

            // The first Tile under the stage, not counting the stage itself. It serves only as a
            // gate for marking the target fulfilled.
            var lastTileOfStage = targetStage.GetComponentInChildrenRecursive<Tile>(includeStartInFind: false);

            void OnCameraMoveComplete()
            {
                isInTransition = false;
            }

            if (stageIndex > previousStageIndex)
            {
                stageClearer.OnStagedLevelSetStage();
                var cringeStagesPath = new List<Stage>();
                var cringeSet = new HashSet<Stage>();

                var setFirstCringeStage = false;
                // Walks back from stageIndex - 1 to previousStageIndex, collecting from the first
                // Splitter onward, then adds the target. With previous 1, target 4 and stage 3 a
                // splitter, the path is 3, 2, 1, 4.
                for (var stageIndexIter = stageIndex - 1; stageIndexIter >= previousStageIndex; stageIndexIter--)
                {
                    if (!setFirstCringeStage)
                    {
                        if(!stages[stageIndexIter].Splitter)
                            continue;
                        setFirstCringeStage = true;
                    }
                    cringeStagesPath.Add(stages[stageIndexIter]);
                }
                cringeStagesPath.Add(targetStage);

                // Starting from the lowest common ancestor of the path, every ancestor that has
                // more than one child stage is appended. The climb stops at null or at an ancestor
                // with a single child.
                cringeSet.UnionWith(cringeStagesPath);
                var cringeLCA_Stage = clusterizer.lcaFinder.GetLCA(cringeSet);
                while(cringeLCA_Stage != null && cringeLCA_Stage.childStages.Count > 1)
                {
                    cringeStagesPath.Add(cringeLCA_Stage);
                    cringeLCA_Stage = cringeLCA_Stage.parentStage;
                }

                // Every stage on the path is activated, including appended ancestors that the
                // camera never visits.
                foreach(var malakistage_k in cringeStagesPath)
                {
                    malakistage_k.StageActivated();
                }

                // Stages before the target are snapped to with camera.SetStage, which uses no
                // animation and keeps the lock on. The target gets an animated move and the walk
                // stops there, so ancestors after it are skipped.
                var madlad = false;
                foreach (var greenStage in cringeStagesPath)
                {
                    // currentStageIndex follows the walk and ends on the target stage's index.
                    currentStageIndex = stages.IndexOf(greenStage);
                    if (targetStage == greenStage)
                    {
                        madlad = true;
                    }
                    if(madlad)
                    {
                        isInTransition = true;
                        camera.MoveCameraToStage(greenStage, onComplete: OnCameraMoveComplete);
                        break;
                    }
                    camera.SetStage(greenStage);
                }
                // The target is set fulfilled only if it contains a tile.
                if (lastTileOfStage != null)
                {
                    targetStageStateStream?.SetState(new FulfilledState(targetStage));
                }
            }
            else if (stageIndex < previousStageIndex)
            {
                stageClearer.OnStagedLevelSetStage();
                // Every stage after the target, up to and including the previous one, is
                // deactivated.
                for (var i = stageIndex + 1; i <= previousStageIndex; i++)
                {
                    stages[i].onStageDeactivated();
                }
                foreach (var stage in GetRange())
                {
                    var stateStream = InMemoryStorage.Get(stage, nameof(IStateStream)) as IStateStream;

                    stateStream?.TrySetState(stage.DefaultState);
                }
                isInTransition = true;
                camera.MoveCameraToStage(targetStage, onComplete: OnCameraMoveComplete);
            }
            // Recorded after either branch, so the next call compares against this index.
            previousStageIndex = stageIndex;
        }

        public int CurrentStageIndex => currentStageIndex;

        /// <summary>
        /// A tile's stage is active when it is the current one; a tile of no stage always is.
        /// </summary>
        public bool IsCurrentStageActive(Stage stage) => stage == null || stage == CurrentStage;

        /// <summary>
        /// The current stage, then each stage a transition finishes on.
        /// </summary>
        public IObservable<Stage> ObserveCurrentStage()
        {
            var eventManager = Game.Scripts.Events.EventManager.Instance;
            // Return captures CurrentStage when this method is called, not when it is subscribed.
            // Concat attaches the event handler only after that first value, and removing it on
            // disposal detaches the handler.
            return System.Reactive.Linq.Observable.Concat(System.Reactive.Linq.Observable.Return(CurrentStage),
                System.Reactive.Linq.Observable.FromEvent<Stage>(h => eventManager.OnStageTransitionFinished += h, h => eventManager.OnStageTransitionFinished -= h));
        }
    }
}
