/*
 * Handles animator events for a character decorator. When an event's name equals the configured
 * trigger name, it picks a random clip from the skill-ready idle list and makes it the
 * controller's default skill-ready idle clip. The chosen name is kept in idleClipName between the
 * pick and apply steps. Every event, matched or not, is then passed on to the base decorator.
 */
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
            if (triggerEventName == eventArgs.Name)
            {
                // The three steps run in this order because GoToIdleClipByIndex turns the index
                // into idleClipName, and ApplyToAnimatorIfPlaying only reads that field.
                int idleClipIndex = GetIdleClipIndex();
                GoToIdleClipByIndex(idleClipIndex);
                ApplyToAnimatorIfPlaying();
            }

            base.Animator_EventHandlers(sender, eventArgs);
        }

        private readonly System.Random random = new System.Random();
        private string idleClipName;

        /// <summary>
        /// A random index among the skill-ready idle clips; -1 when there is none.
        /// </summary>
        private int GetIdleClipIndex()
        {
            // With three names, random.Next(3) returns 0, 1 or 2, so the index is always in range.
            return skillReadyIdleClipNames == null || skillReadyIdleClipNames.Count == 0 ? -1 : random.Next(skillReadyIdleClipNames.Count);
        }

        private void GoToIdleClipByIndex(int index)
        {
            // An index of -1 leaves idleClipName null, and a null name makes
            // ApplyToAnimatorIfPlaying do nothing.
            idleClipName = index < 0 ? null : skillReadyIdleClipNames[index];
        }

        /// <summary>
        /// Makes the chosen clip the controller's skill-ready idle while its animator is active.
        /// </summary>
        private void ApplyToAnimatorIfPlaying()
        {
            CharacterAnimationController controller = CharacterAnimationController;

            // Nothing changes when no clip was chosen, when there is no controller or animator, or
            // when the animator is not active.
            if (idleClipName != null && controller?.Animator != null && controller.Animator.Active)
                controller.SkillReadyIdleDefaultClipName = idleClipName;
        }
    }
}
