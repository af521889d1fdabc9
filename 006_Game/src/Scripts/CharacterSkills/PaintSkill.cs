/*
 * Base for paint skills. It stores PaintSkillData, freezes the board only for a positive duration,
 * and resolves ResultGoalArea from TargetTag. Subclasses hook their work into PreparePaintSkill.
 */
using System.Linq;
using Game.DataTables.Skills;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Scripts.CharacterSkills
{
    public abstract class PaintSkill : CharacterSkill
    {
        public string TargetTag { get; private set; }

        protected PaintSkillData skillData;

        protected override bool FreezeBoard
        {
            get { return skillData.FreezeBoard && skillData.Duration > 0.0; }
        }

        public override void SetData(SkillData data)
        {
            skillData = data as PaintSkillData;
        }

        /// <summary>
        /// When TargetTag is empty, ResultGoalArea keeps whatever value it already had. Otherwise
        /// it becomes the first GoalArea whose tag equals TargetTag exactly, or null if none
        /// matches.
        /// </summary>
        protected override void PrepareSkill()
        {
            if (!string.IsNullOrEmpty(TargetTag))
            {
                var tag = TargetTag;
                ResultGoalArea = World.FindAllWithTag<GoalArea>(stag => stag == tag).FirstOrDefault();
            }

            // This always runs, even when no goal area was found, so subclasses must check
            // ResultGoalArea themselves.
            PreparePaintSkill();
        }

        protected virtual void PreparePaintSkill()
        {
        }
    }
}
