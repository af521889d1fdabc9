/*
 * A SeekerSkill registered as the Anna component, with a fixed count of five.
 */
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.CharacterSkills
{
    [Component("Scripts/Character Skills/Anna")]
    public class AnnaSkill : SeekerSkill, IFastAccess
    {
        private readonly int numOfBallsThrownTheSameTime = 5;
    }
}
