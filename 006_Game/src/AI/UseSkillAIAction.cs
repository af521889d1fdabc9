/*
 * A move that uses a skill: DoAction calls TestSkill on the skill set through Skill, passing the
 * environment's level.
 */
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

        public override void DoAction()
        {
            //For now, it just uses the given skill.
            characterSkillToUse.TestSkill(AIEnvironment.Level);
        }
    }
}
