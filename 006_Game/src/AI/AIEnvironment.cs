using Game.DataTables;
using Game.Components;
using Game.CharacterSkills;
using Game.Scripts;
using Game.Characters;
using System.Collections.Generic;
using Game.AI.Extractors;
using Game.AI.Agents;
using Ixtarex.Engine;
using Ixtarex.Aspects;

using static Game.DataTables.AlbumPageDataTable;

namespace Game.AI
{
    public partial class AIEnvironment : Ixtarex.Engine.Component, IFastAccess
    {
        /// <summary>
        /// Captured from Random.Seed when the environment is constructed, not when it starts.
        /// </summary>
        private int seed;

        //Step counter.
        private int stepNum;

        //TilesStopped
        //This is a relation of tiles that have stopped at the time of the step.
        private int tilesStopped;

        //VelocityEpsilon.
        //This is the value that we use to see if a tile is still moving or not.
        private float velocityEpsilon = 0.05f;

        /// <summary>
        /// A tile moving slower than this counts as stopped.
        /// </summary>
        public float VelocityEpsilon { set => velocityEpsilon = value; }

        private List<FeatureExtractor> featureExtractors;
        private LabelExtractor labelExtractor;

        private IAIAgent agent;

        private readonly ISnapshotManager snapshotManager;
        public ISnapshotManager SnapshotManager => snapshotManager;

        /// <summary>
        /// The level this environment plays: the Level component above it, as SnapshotManager finds it.
        /// </summary>
        public Level Level => GameObject.GetComponentInParent<Level>();

        private AILogger logger;

        public AIEnvironment(ISnapshotManager snapshotManager)
        {
            this.seed = Random.Seed;
            this.snapshotManager = snapshotManager;
        }

        public override void OnStart()
        {
            //Initialization of features.
            featureExtractors = new List<FeatureExtractor>();
            // Default label extractor. SetLabelExtractor replaces it, but a call made before
            // OnStart is overwritten here.
            labelExtractor = new LabelExtractor();

            //Subscribe to events.
            Level.onTileReachedSpeedZero += CheckTilesStopped;
            Level.onLevelCompleted += LevelCompleted;
            Level.onLevelFailed += LevelFailed;
        }

        public override void OnStop()
        {
            //Unsubscribe to events.
            Level.onTileReachedSpeedZero -= CheckTilesStopped;
            Level.onLevelCompleted -= LevelCompleted;
            Level.onLevelFailed -= LevelFailed;
        }

        public override void OnUpdate()
        {
            // All feature extraction happens only while the level simulates. Other updates do
            // nothing.
            if (Level.IsSimulating)
            {
                //Step.
                Step();
            }
        }

        /// <summary>
        /// Call only after OnStart. Before it the list is null, and OnStart replaces the list
        /// anyway.
        /// </summary>
        internal void AddFeatureExtractor(FeatureExtractor extractor)
        {
            featureExtractors.Add(extractor);
        }
        /// <summary>
        /// Replaces the extractor used by ExtractLabels.
        /// </summary>
        internal void SetLabelExtractor(LabelExtractor extractor)
        {
            labelExtractor = extractor;
        }

        internal void SetAgent(IAIAgent agent) 
        {
            this.agent = agent;
        }

        private void Step()
        {
            //Extract features.
            ExtractFeatures();

            //The agent's move, when it has one: labelled, kept in a snapshot, then made.
            IAIAction action = agent?.ChooseAction();
            if (action != null)
            {
                ExtractLabels(action);
                TakeSnapshot(action);
                action.DoAction();
            }
            stepNum++;
        }

        private void ExtractFeatures()
        {
            // Extractors run in the order they were added.
            foreach(FeatureExtractor extractor in featureExtractors)
            {
                extractor.Extract();
            }
        }

        /// <summary>
        /// SetLabel must run before Extract, because it stores the action and the current level
        /// that extraction reads.
        /// </summary>
        private void ExtractLabels(IAIAction action)
        {
            //Extract label of the step (positive or negative).
            labelExtractor.SetLabel(action);
            labelExtractor.Extract();
        }

        private void TakeSnapshot(IAIAction action)
        {
            snapshotManager.CreateSnapshot(action);
        }


        private void HumanMove(Tile tile)
        {
            //click
            Level.OnPressTile(tile);
        }

        private void ResetTilesStopped()
        {
            tilesStopped = 0;
        }
        
        /// <summary>
        /// Counts one for each onTileReachedSpeedZero event. ResetTilesStopped sets the count back
        /// to zero.
        /// </summary>
        private void CheckTilesStopped(Tile tile)
        {
            tilesStopped++;
        }

        private void LevelCompleted() 
        {
            Ixtarex.Logs.Log.Info("AI", $"Level completed after {stepNum} steps, seed {seed}");
        }

        private void LevelFailed()
        {
            Ixtarex.Logs.Log.Info("AI", $"Level failed after {stepNum} steps, seed {seed}");
        }
    }
}
