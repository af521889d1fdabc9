using Game.CharacterSkills;

namespace Game.AI
{
    public class UseSkillAIAction : AIAction
    {
        private CharacterSkillBase characterSkillToUse;

        public CharacterSkillBase Skill { set => characterSkillToUse = value; }

        public UseSkillAIAction(AIEnvironment aiEnvironment) : base(aiEnvironment)
        {
        }

        /// <summary>
        /// Skill must be set to a CharacterSkillHuman. Any other skill type throws
        /// InvalidCastException at the cast.
        /// </summary>
        public override void DoAction()
        {
            //For now, it just uses the given skill.
            ((CharacterSkillHuman)characterSkillToUse).TestSkill(AIEnvironment.Level);
        }
    }
}
