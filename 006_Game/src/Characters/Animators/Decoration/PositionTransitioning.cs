/*
 * Runs a Transitioning on the owner between a start and an end animator event. The owner is
 * restored to the local transform stored in TransitioningSettings.OriginalSrcTransform when the
 * run completes or when the end event arrives. The transitioning field holds the active run and
 * goes back to null whenever its Completed handler is detached. Stopping the decorator only
 * detaches that handler; it does not restore the position.
 */
using Game.Transitions;
using Ixtarex.Engine;

namespace Game.Characters.Animators.Decoration
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationControllerDecorators/PositionTransitioning")]
    public class PositionTransitioning : Decorator
    {
        #region Variables

        public string StartEventName { private get; set; }

        public string EndEventName { private get; set; }

        public TransitioningSettings TransitioningSettings { private get; set; }

        /// <summary>
        /// Null whenever no run is being tracked. StopListenTransitioningComplete is the only place
        /// that clears it.
        /// </summary>
        private Transitioning transitioning;
        
        #endregion
        
        #region Mono Methods

        public override void Animator_EventHandlers(object sender, AnimatorEventArgs eventArgs)
        {
            base.Animator_EventHandlers(sender, eventArgs);
            HandleAnimatorEvent(eventArgs.Name);
        }

        public override void OnStop()
        {
            base.OnStop();
            
            StopListenTransitioningComplete();
        }

        #endregion

        #region  Private Methods

        private void HandleAnimatorEvent(string eventName)
        {
            // The start name is checked first, so if both names are equal the end branch is never
            // reached.
            if (eventName.Equals(StartEventName))
                StartPositionTransitioning();
            else if (eventName.Equals(EndEventName))
                StopPositionTransitioning();
        }

        private void StartPositionTransitioning()
        {
            transitioning = new Transitioning();
            // The shared settings object is retargeted at the owner before it is handed to the new
            // run.
            TransitioningSettings.Target = GameObject;
            transitioning.Settings = TransitioningSettings;

            // The completion handler is attached before Start, so it is in place before the run
            // can complete.
            StartListenTransitioningCompleted();

            transitioning.Start();
        }

        private void StopPositionTransitioning()
        {
            if (transitioning != null)
            {
                transitioning.Stop();
            }

            // The time scale goes back to 1.0 on every end event, even when no run is active. The
            // completion path below does not touch it.
            GameObject.TimeScale.SetValue(1.0f);

            ResetWorldPositionToOriginal();
            
            StopListenTransitioningComplete();
        }
        
        private void OnTransitioningCompleted(object sender, System.EventArgs e)
        {
            // The handler is detached first, which also clears the field, and only then is the
            // position restored.
            StopListenTransitioningComplete();
            ResetWorldPositionToOriginal();
        }

        private void StartListenTransitioningCompleted()
        {
            transitioning.Completed += OnTransitioningCompleted;
        }

        /// <summary>
        /// Also called from OnStop and after completion. It is harmless when nothing is tracked,
        /// because only the subscription removal is guarded.
        /// </summary>
        private void StopListenTransitioningComplete()
        {
            if(transitioning != null)
                transitioning.Completed -= OnTransitioningCompleted;
            
            transitioning = null;
        }
        
        private void ResetWorldPositionToOriginal()
        {
            // It restors the original transform of the gameobject because it is transformed by the Transitioning
            GameObject.Transform.SetLocalTransform(
                TransitioningSettings.OriginalSrcTransform.LocalPosition,
                TransitioningSettings.OriginalSrcTransform.LocalScale,
                TransitioningSettings.OriginalSrcTransform.LocalRotation);
        }
        #endregion
    }
}
