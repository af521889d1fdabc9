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

        /// <summary>
        /// The painted path: its step is drawn between the two ratios, never below the minimum
        /// distance, and each step paints within PaintRadius.
        /// </summary>
        public float MinStepPaintRatio { set; get; }
        public float MaxStepPaintRatio { set; get; }
        public float MinStepPaintDistance { set; get; }
        public float PaintRadius { set; get; }

        public override string UI_SkillType { get{ return SkillUtils.PaintSkillType; } }
    }
}
