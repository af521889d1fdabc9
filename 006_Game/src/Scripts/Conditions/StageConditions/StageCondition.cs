/*
 * Condition tied to one Stage of a StagedLevel; SetStage must be called before OnStart, which
 * compares the level's current stage with it. When RestrictToStage is set and the stages differ,
 * OnStart calls DisableCondition and OnStop later calls EnableCondition. Both hooks are empty here
 * and are overridden by subclasses.
 */
using Game.Components;
using Game.Scripts.Stages;
using Ixtarex.Engine;

namespace Game.Scripts.Conditions.StageConditions
{
    public class StageCondition : Condition
    {   
        public bool RestrictToStage { set; protected get; }
        protected Stage conditionStage;

        protected StagedLevel stagedLevel;
        protected bool conditionActive;

        public void SetStage(Stage conditionStage)
        {
            this.conditionStage = conditionStage;
        }

        public override void OnStart()
        {
            base.OnStart();

            stagedLevel = Find.First<StagedLevel>();
            conditionActive = stagedLevel.CurrentStage == conditionStage;
            if (RestrictToStage && !conditionActive)
            {
                DisableCondition();
            }
        }

        public override void OnStop()
        {
            base.OnStop();

            if (RestrictToStage && !conditionActive)
            {
                EnableCondition();
            }
        }

        public virtual void EnableCondition()
        {

        }

        protected virtual void DisableCondition()
        {
            
        }
    }
}
