/*
 * Registers this controller as "Animations/CharacterAnimationController/Pua", extending
 * DecorableCharacterAnimationController with a left and a right Vector3 setting.
 */
using Game.Characters.Animators.Decoration;
using Ixtarex.Engine;

namespace Game.Characters.Animators
{
    [Component("Animations/CharacterAnimationController/Pua")]
    public class PuaAnimationController : DecorableCharacterAnimationController
    {
        public Vector3 MagicOffsetLeft { set{} }
        public Vector3 MagicOffsetRight { set{} }

        /// <summary>
        /// Scripts.TapLogic is a partial name looked up through the enclosing namespaces, so this
        /// file needs no using directive for Cluster.
        /// </summary>
        protected override void OnSkillClusterActivated_Base(Scripts.TapLogic.Cluster cluster) 
        {
        }
    }
}
