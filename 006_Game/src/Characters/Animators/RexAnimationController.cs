/*
 * Registers the Rex controller and declares no members, so it behaves entirely as
 * DecorableCharacterAnimationController.
 */
using Game.Characters.Animators.Decoration;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;

namespace Game.Characters.Animators
{
    [Component("Animations/CharacterAnimationController/Rex")]
    public class RexAnimationController : DecorableCharacterAnimationController
    {
    }
}
