/*
 * A PaintAreaSkill registered as the Cogsworth component, adding nothing of its own.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.CharacterSkills
{
    [Component("Scripts/Character Skills/Cogsworth")]
    public class CogsworthSkill : PaintAreaSkill, IFastAccess
    {
    }
}
