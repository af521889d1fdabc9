using Ixtarex.Engine.TableLoader;

namespace Game.DataTables.Skills
{
    public class PaintSkillData : SkillData
    {
        /// <summary>
        /// Three independent integer weights; their sum is not checked here.
        /// </summary>
        public int WeightOfSkillChargeColor { set; get; }
        public int WeightOfObjectiveColor { set; get; }
        public int WeightOfOtherColor { set; get; }

        public override string UI_SkillType { get{ return SkillUtils.PaintSkillType; } }
    }
}
