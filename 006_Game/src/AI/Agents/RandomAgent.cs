using Game.CharacterSkills;
using Game.Scripts;
using System.Collections.Generic;
using System.Linq;

namespace Game.AI.Agents
{
    class RandomAgent : IAIAgent
    {
        private List<KeyValuePair<float, IAIAction>> actions;
        private AIEnvironment aiEnv;

        public RandomAgent(AIEnvironment aiEnvironment)
        {
            aiEnv = aiEnvironment;
        }

        private void CollectValidActions()
        {

            // The list always holds exactly one action with weight 0. It is a skill use when the
            // first player with a skill has one available, otherwise a tile click. &&
            // short-circuits, so the second lookup runs only if the first found a player. Neither
            // action gets its Skill or Target set here.
            actions = (aiEnv.Level.GetChild<PlayerList>().FirstOrDefault(p => p.primaryCharacterData.Skill != null) != null &&
                       aiEnv.Level.GetChild<PlayerList>().FirstOrDefault(p => p.primaryCharacterData.Skill != null).HasSkillActiveAvailable()) ?
            (
                new List<KeyValuePair<float, IAIAction>> {
                new KeyValuePair<float, IAIAction>(0, new UseSkillAIAction(aiEnv)),
                 }
            )
            :
            (
                new List<KeyValuePair<float, IAIAction>> {
                new KeyValuePair<float, IAIAction>(0, new ClickTileAIAction(aiEnv)),
                 }
            );
            //0 is the score/weight. Added for decision algorithm.
        }
    }
}
