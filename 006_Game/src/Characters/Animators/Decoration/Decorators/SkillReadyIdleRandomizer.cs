using System.Diagnostics;
using Ixtarex.Engine;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Game.Scripts.Events;

namespace Game.Characters.Animators.Decoration.Decorators
{
    public class SkillReadyIdleRandomizer : Decorator
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string triggerEventName;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<string> skillReadyIdleClipNames;
        public string TriggerEventName { set => value.GetFast(ref triggerEventName); }
        public List<string> SkillReadyIdleClipNames { set => value.GetFast(ref skillReadyIdleClipNames); }

        public override void Animator_EventHandlers(object sender, AnimatorEventArgs eventArgs)
        {
            // The clip is chosen and applied before the base runs. Every event still reaches the
            // base.
            if (triggerEventName == eventArgs.Name)
            {
                int idleClipIndex = GetIdleClipIndex();
                GoToIdleClipByIndex(idleClipIndex);
                // Only pushes the clip to the animator if it is currently playing.
                ApplyToAnimatorIfPlaying();
            }

            base.Animator_EventHandlers(sender, eventArgs);
        }
    }
}
