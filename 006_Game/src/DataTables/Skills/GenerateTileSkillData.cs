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

        public override string UI_SkillType { get{ return SkillUtils.GenerateTileSkillType; } }
    }
}
