using System.Collections.Generic;
using Ixtarex.Engine.TableLoader;
using Ixtarex.Util;

namespace Game.DataTables.Skills
{
    public class GenerateTileSkillData : SkillData
    {
        /// <summary>
        /// Nothing here gives TilesToPlace a default when the column is empty.
        /// </summary>
        public List<string> TilesToPlace { set; get; }
        public int SpawnCount { set; get; }

        /// <summary>
        /// Whether tiles under the skill's blocker areas are left out; at most GenerateAmount
        /// tiles are picked, each with a GeneratingChance percent chance.
        /// </summary>
        public bool AddBlockerArea { set; get; }
        public int GenerateAmount { set; get; }
        public int GeneratingChance { set; get; }

        public override string UI_SkillType { get{ return SkillUtils.GenerateTileSkillType; } }
    }
}
