/*
 * Registers the Randall controller on top of DecorableCharacterAnimationController and gives it
 * two event-name strings, a CharacterColorer and a ColorByTileTagDictionary. It overrides OnStart
 * and the base animator event handler, with two private color methods alongside them.
 */
using Game.Characters.Animators.Decoration;
using Game.Characters.Animators.Randall;
using Ixtarex.Engine;

namespace Game.Characters.Animators
{
    [Component("Animations/CharacterAnimationController/Randall")]
    public class RandallAnimationController : DecorableCharacterAnimationController
    {
        private string colorToSkillEventName;
        private string colorToDefaultEventName;
        private CharacterColorer characterColorer;
        private ColorByTileTagDictionary colorByTileTagDictionary;

        public string ColorToSkillEventName { set {} }
        public string ColorToDefaultEventName { set {} }
        public CharacterColorer CharacterColorer { set {} }
        public ColorByTileTagDictionary ColorByTileTagDictionary { set {} }

        public override void OnStart() {}

        /// <summary>
        /// Takes a sender and an AnimatorEventArgs, matching the usual .NET event-handler shape.
        /// </summary>
        protected override void Animator_EventHandlers_Base(object sender, AnimatorEventArgs eventArgs)
        {
        }

        private void ColorToSkill() {}
        private void ColorToDefault() {}
    }
}
