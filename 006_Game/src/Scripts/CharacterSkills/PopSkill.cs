using System.Collections.Generic;
using System.Linq;
using Game.DataTables.Skills;
using Game.Scripts.Conditions;
using Game.Scripts.TapLogic;

namespace Game.Scripts.CharacterSkills
{
    public abstract class PopSkill : AreaSkill
    {
        protected PopSkillData skillData;

        protected override bool FreezeBoard
        {
            get { return skillData.FreezeBoard && skillData.Duration > 0.0; }
        }

        /// <summary>
        /// Any data that is not PopSkillData leaves skillData null, and FreezeBoard then throws.
        /// </summary>
        public override void SetData(SkillData data)
        {
            skillData = data as PopSkillData;
        }

        /// <summary>
        /// The skill can pop any ball of the level that is offered to skills.
        /// </summary>
        protected override IEnumerable<Tile> CollectAvailableTiles() => Level?.AvailableBallsForSkill ?? Enumerable.Empty<Tile>();

        /// <summary>
        /// The more tiles a cluster holds, the better it is placed.
        /// </summary>
        protected override float CalculatePlacementScore(Cluster tiles) => tiles.Count;
    }
}
