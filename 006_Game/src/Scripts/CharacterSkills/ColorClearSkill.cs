using System.Collections.Generic;
using System.Linq;
using Game.DataTables;
using Game.DataTables.Skills;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.CharacterSkills
{
    public class ColorClearSkill : AreaSkill, IFastAccess
    {
        private ColorClearSkillData skillData;
        private Clusterizer clusterizer;

        public EndingAction EndingAction { set { } }

        protected override bool FreezeBoard { get; }

        /// <summary>
        /// Uses OnPostStart for start-up work because CharacterSkill seals OnStart against
        /// overriding.
        /// </summary>
        public override void OnPostStart() { }

        public override void SetData(SkillData data)
        {
            skillData = data as ColorClearSkillData;
        }

        /// <summary>
        /// The skill can clear any ball of the level that is offered to skills.
        /// </summary>
        protected override IEnumerable<Tile> CollectAvailableTiles() => Level?.AvailableBallsForSkill ?? Enumerable.Empty<Tile>();

        /// <summary>
        /// The more tiles a cluster holds, the better it is placed.
        /// </summary>
        protected override float CalculatePlacementScore(Cluster tiles) => tiles.Count;
    }
}
