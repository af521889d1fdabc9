/*
 * Stage-restricted condition that adds one to Progress each time the task tile collection
 * condition for its tile type reports a finished collection. Enabling resets progress and
 * subscribes to that report; disabling or stopping unsubscribes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Game.Scripts.Stages;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Components;

namespace Game.Scripts.Conditions.StageConditions
{
    [Component("Scripts/Conditions/StagedLevel/MoveCounterStageCondition", false)]
    public class TileCollectionStageCondition :  StageCondition 
    {
        string tileTypeToCollect;

        private Dictionary<string, string> Tags
        {
            get { return Find.First<GameLogic>().CampaignLevelSettings.Tags; }
        }

        [Category(kConfigCategory)]
        [Choice("Tags")]
        public string TileTypeToCollect
        {
            // Stores the value mapped from the chosen key through the level's Tags. A key missing
            // from Tags makes the dictionary indexer throw KeyNotFoundException.
            set { tileTypeToCollect = Tags[value]; }
        }

        public override void OnStop()
        {
            // When the condition is restricted and inactive, base.OnStop runs EnableCondition
            // first, which subscribes. The removal below then undoes that subscription and clears
            // conditionActive again.
            base.OnStop();

            if (RestrictToStage)
            {
                var taskTileCollectionCondition = Find.First<GameLogic>().GetTaskTileCollectionCondition(tileTypeToCollect);
                taskTileCollectionCondition.TileConditionFulfilled -= OnTileCollectionAnimationComplete;
                
                conditionActive = false;
            }
        }

        public override void EnableCondition()
        {
            Log.Error($"Enable {GameObject.Name}");

            // Starts the stage's count from zero before listening.
            Progress = 0;
            conditionActive = true;

            var taskTileCollectionCondition = Find.First<GameLogic>().GetTaskTileCollectionCondition(tileTypeToCollect);
            taskTileCollectionCondition.TileConditionFulfilled += OnTileCollectionAnimationComplete;
        }

        protected override void DisableCondition()
        {
            Log.Info($"Disable {GameObject.Name}");
            conditionActive = false;

            var taskTileCollectionCondition = Find.First<GameLogic>().GetTaskTileCollectionCondition(tileTypeToCollect);
            taskTileCollectionCondition.TileConditionFulfilled -= OnTileCollectionAnimationComplete;
        }

        void OnTileCollectionAnimationComplete(string tileTag)
        {
            // Counts every report once, whatever tag it carries.
            Progress++;
        }
    }
}
