/*
 * On the delayed path, the event is handed to the AnimatorComponent's UpdateEvent overload that
 * takes a delay. Otherwise the single-argument overload is used.
 */
using Ixtarex.Engine;

namespace Game.Characters.Animators.Decoration
{
    /// <summary>
    /// Relays one animator event into another. When HandleEventName arrives, it fires
    /// TriggerEventName on the owner's animator.
    /// </summary>
    [Ixtarex.Engine.Component("Animations/CharacterAnimationControllerDecorators/HandleEvent")]
    public class HandleEvent : Decorator
    {
        #region Variables

        public string TriggerEventName { private get; set; }

        public string HandleEventName { private get; set; }
        
        /// <summary>
        /// Compared against Time.Zero to choose between scheduling and firing at once.
        /// </summary>
        public Time TriggerEventDelay { private get; set; }

        #endregion
        
        #region Mono Methods

        public override void Animator_EventHandlers(object sender, AnimatorEventArgs eventArgs)
        {
            base.Animator_EventHandlers(sender, eventArgs);
            
            // Event names are matched with ordinal, case-sensitive string equality.
            if(eventArgs.Name.Equals(HandleEventName))
            {
                // An empty TriggerEventName relays nothing. A delay equal to Time.Zero fires
                // immediately instead of scheduling.
                if (TriggerEventName != "" && TriggerEventDelay != Time.Zero)
                    TriggerEventDelayed();
                else if(TriggerEventName != "")
                    TriggerEvent();
            }
        }
        
        #endregion
        
        #region Private Methods

        private void TriggerEventDelayed()
        {
            // The animator component is looked up on every relay rather than cached, so the
            // current component on the owner is always used.
            AnimatorComponent animatorController = GameObject.GetComponent<AnimatorComponent>();
            // The delay is passed along with the name, so the animator component does the waiting
            // instead of this decorator.
            animatorController.UpdateEvent(TriggerEventName, TriggerEventDelay);
        }

        private void TriggerEvent()
        {
            AnimatorComponent animatorController = GameObject.GetComponent<AnimatorComponent>();
            animatorController.UpdateEvent(TriggerEventName);
        }

        #endregion
    }
}
