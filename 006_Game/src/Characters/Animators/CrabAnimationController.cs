/*
 * Drives a crab tied to a condition. It shows the remaining count on a label and restarts
 * execution whenever the condition's ExecutionCounter changes. Once the handler reports the
 * condition fulfilled, it plays Death, stops and hides the mesh, and destroys itself two seconds
 * later. The subscriptions are made once, on the first prepare-skill event, and removed when the
 * animation is cut.
 */
using Game.Labels;
using Game.Scripts.Conditions;
using Game.Scripts.Events;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using System.Threading.Tasks;

namespace Game.Characters.Animators
{
    [Component("Animations/CharacterAnimationController/Crab")]
    public class CrabAnimationController : CharacterAnimationController, IFastAccess
    {
        EventManager eventManager;
        ConditionHandler conditionHandler;
        Condition condition;

        //To cut Animation
        public Time DestroyAfterCutTime
        {
            // Gives the mesh animator time left from a fixed 8.85 seconds. A cut time of 2 s gives
            // 6.85. The MeshAnimator component must already be on the GameObject when this is set.
            set { GameObject.GetComponent<MeshAnimator>().TimeTillInsta = 8.85f - value.TotalSeconds; }
        }

        public LabelText LabelText { set; private get; }

        public LabelTile LabelTile { set; private get; }

        /// <summary>
        /// Write-only trigger: only true cuts the animation, and false is ignored.
        /// </summary>
        private bool IsFulfilled
        {
            set
            {
                if (value == true)
                    CutAnimation();
            }
        }

        /// <summary>
        /// Always reports not executing, whatever the base class tracks.
        /// </summary>
        public override bool IsExecuting { get { return false; } }

        public override void OnStart()
        {
            // Reparents under the label tile's parent without keeping world position, so the local
            // transform values stay as they are.
            if(LabelTile != null)
                STarget.transform.SetParent(LabelTile.Transform.Parent, false);

            base.OnStart();
        }

        void Condition_PropertyChanged(Component sender, string propertyName)
        {
            if (propertyName == "ExecutionCounter") StartExecution();
        }

        void ConditionHandler_ConditionFulfilled()
        {
            IsFulfilled = true;
        }

        void CutAnimation()
        {
            // Unsubscribing first means later condition events can't cut the animation again or
            // restart execution.
            conditionHandler.ConditionFulfilled -= ConditionHandler_ConditionFulfilled;
            condition.PropertyChanged -= Condition_PropertyChanged;

            STarget.Get<AnimationComponent>().PlayOne("Death");
            STarget.Get<MeshAnimator>().Stop();

            STarget.Get<MeshRenderer>().Enabled = false;

            DelayedDestroy();
        }

        private void CrabAnimationController_OnPrepareSkillEvent()
        {
            // Removes itself, so the condition subscriptions below are made only once.
            OnPrepareSkillEvent -= CrabAnimationController_OnPrepareSkillEvent;

            condition.PropertyChanged += Condition_PropertyChanged;
            conditionHandler.ConditionFulfilled += ConditionHandler_ConditionFulfilled;

            UpdateCounter();
        }

        private async void DelayedDestroy()
        {
            // Waits 2000 ms, which is 2 seconds, without blocking the caller, then destroys the
            // object.
            await Task.Delay(2000);
            Destroy();
        }

        void UpdateCounter()
        {
            // Shows what is left. Amount 5 with ExecutionCounter 2 displays "3".
            LabelText.Text = (condition.Amount - condition.ExecutionCounter)+"";
        }
    }
}
