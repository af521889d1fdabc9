using System.ComponentModel;
using Game.DataTables.Skills;
using Game.Scripts.Common.Services;
using Game.Scripts.Conditions;
using Game.Scripts.Configuration.Localization;
using Game.Scripts.ContinueScreen;
using Game.Scripts.Helpers;
using Game.Scripts.Popups;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;

namespace Game.Scripts.CharacterSkills
{
    /// <summary>
    /// Adds no behaviour, and everything comes from PopSkill and AreaSkill.
    /// </summary>
    [Component("Scripts/Character Skills/Pop Area")]
    public class PopAreaSkill : PopSkill
    {
        public PopAreaSkill()
        {
        }
    }
}
