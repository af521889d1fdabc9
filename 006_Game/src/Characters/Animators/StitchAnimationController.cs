/*
 * Registers the Stitch controller on CharacterAnimationController, with left and right Vector3
 * settings, a fixed shot count of three and a running counter.
 */
using Game.Characters.Animators.Decoration;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;

namespace Game.Characters.Animators
{
    [Component("Animations/CharacterAnimationController/Stitch")]
    public class StitchAnimationController : CharacterAnimationController
    {
        /// <summary>
        /// Being const, this count cannot differ per instance or be set through a property.
        /// </summary>
        private const int kShootCount = 3;
        /// <summary>
        /// Starts at 0 because int fields default to zero.
        /// </summary>
        private int shootCount;

        public Vector3 MagicOffsetLeft { set {} }
        public Vector3 MagicOffsetRight { set {} }

        protected override void OnSkillClusterActivated(Cluster cluster) {}

        protected override void Animator_EventHandlers(object sender, AnimatorEventArgs e) {}

        private void Shoot(AnimatorEventArgs e) {}
    }
}
