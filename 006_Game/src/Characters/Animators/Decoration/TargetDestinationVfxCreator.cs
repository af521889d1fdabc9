/*
 * VfxCreator that calls OnTriggerEvent when an animator event's name equals the configured trigger
 * name.
 */
using System.Diagnostics;
using Game.Scripts.Events;
using Ixtarex.Engine;
using Ixtarex.Aspects;

namespace Game.Characters.Animators.Decoration
{
    [Component("Animations/CharacterAnimationControllerDecorators/TargetDestinationVfxCreator")]
    public class TargetDestinationVfxCreator : VfxCreator
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string triggerEventName;
        public string TriggerEventName { set => value.GetFast(ref triggerEventName); }

        public override void Animator_EventHandlers(object sender, Ixtarex.Engine.AnimatorEventArgs eventArgs)
        {
            if (eventArgs.Name == triggerEventName)
            {
                OnTriggerEvent();
            }

            // The base handler runs after the check for every event, whether or not it matched the
            // trigger.
            base.Animator_EventHandlers(sender, eventArgs);
        }
    }
}
