/*
 * Registers PopSkill as the Pop Area component, adding only an empty constructor.
 */
using System.ComponentModel;
using Game.DataTables.Skills;
using Game.Scripts.Conditions;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;

namespace Game.Scripts.CharacterSkills
{
    [Component("Scripts/Character Skills/Pop Area")]
    public class PopAreaSkill : PopSkill
    {
        public PopAreaSkill()
        {
        }
    }
}
