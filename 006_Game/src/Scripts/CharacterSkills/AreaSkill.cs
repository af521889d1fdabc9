using Game.Scripts.TapLogic;
using Ixtarex.Aspects;

namespace Game.Scripts.CharacterSkills
{
    public abstract class AreaSkill : CharacterSkill, IAreaSkill, IFastAccess
    {
        public AreaOfEffect AreaOfEffect { set { } }
        public int SectionCount { set { } }
        protected override void OnSkillStart() { }
        protected override void OnSkillStop() { }
        protected override void PrepareSkill() { }
        /// <summary>
        /// Every concrete area skill must rank a candidate cluster by returning a float score for
        /// it.
        /// </summary>
        protected abstract float CalculatePlacementScore(Cluster tiles);
    }
}
