/*
 * Registers the Violet controller on CharacterAnimationController, with top and bottom Vector3
 * settings and a settable ForceField GameObject, overriding the skill-cluster and animator event
 * hooks.
 */
using Game.Scripts.TapLogic;
using Ixtarex.Engine;

namespace Game.Characters.Animators
{
    [Component("Animations/CharacterAnimationController/Violet")]
    public class VioletAnimationController : CharacterAnimationController
    {
        public Vector3 MagicOffsetTop { set {} }
        public Vector3 MagicOffsetBottom { set {} }
        private GameObject forceField;

        public GameObject ForceField { set{} }

        protected override void OnSkillClusterActivated(Cluster cluster) {}

        protected override void Animator_EventHandlers(object sender, AnimatorEventArgs e) {}
    }
}
