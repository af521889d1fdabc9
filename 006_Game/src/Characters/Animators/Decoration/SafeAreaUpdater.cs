/*
 * Watches the owner's animator events and calls UpdateSafeAreas whenever an event's name matches
 * TriggerEventName. The top and bottom offsets are configured alongside the trigger name.
 */
using Ixtarex.Engine;

namespace Game.Characters.Animators.Decoration
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationControllerDecorators/SafeAreaUpdater")]
    public class SafeAreaUpdater : Decorator
    {
        #region Variables

        public string TriggerEventName { private get; set; }

        public Vector3 MagicOffsetTop { private get; set; }

        public Vector3 MagicOffsetBottom { private get; set; }

        #endregion

        #region Mono Methods

        public override void Animator_EventHandlers(object sender, AnimatorEventArgs eventArgs)
        {
            base.Animator_EventHandlers(sender, eventArgs);

            // The match is ordinal and case-sensitive, the same as the other decorators here.
            if (eventArgs.Name.Equals(TriggerEventName))
                UpdateSafeAreas();
        }

        #endregion

        #region Private Methods

        private void UpdateSafeAreas()
        {
        }

        #endregion
    }
}
