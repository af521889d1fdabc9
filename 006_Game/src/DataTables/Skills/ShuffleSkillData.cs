/*
 * A shuffle skill row with a GoalAreaObjectiveMultiplier flag, reported to the UI as
 * SkillUtils.ShuffleSkillType.
 */
using Ixtarex.Engine.TableLoader;

namespace Game.DataTables.Skills
{
    public class ShuffleSkillData : SkillData
    {
        public bool GoalAreaObjectiveMultiplier { set; get; }

        public override string UI_SkillType { get{ return SkillUtils.ShuffleSkillType; } }
    }
}
