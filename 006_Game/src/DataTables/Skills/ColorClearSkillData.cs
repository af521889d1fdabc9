/*
 * A color-clear skill row with a RemoveRank, reported to the UI as SkillUtils.ColorClearSkillType.
 */
using Ixtarex.Engine.TableLoader;

namespace Game.DataTables.Skills
{
    public class ColorClearSkillData : SkillData
    {
        public int RemoveRank { set; get; }

        public override string UI_SkillType { get{ return SkillUtils.ColorClearSkillType; } }
    }
}
