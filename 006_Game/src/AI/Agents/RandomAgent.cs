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

        /// <summary>
        /// One of its valid moves, drawn at random.
        /// </summary>
        public IAIAction ChooseAction()
        {
            CollectValidActions();
            return actions[Random.Range(0, actions.Count)].Value;
        }

        private void CollectValidActions()
        {

            // The list always holds exactly one action with weight 0. It is a skill use, with that
            // player's skill, when the first player with a skill has one available, otherwise a
            // click on a tile of a possible cluster drawn at random. && short-circuits, so the
            // second lookup runs only if the first found a player.
            var tiles = aiEnv.Level.PossibleClusters.Select(cluster => cluster.FirstTile).ToList();
            actions = (aiEnv.Level.GetChild<PlayerList>().FirstOrDefault(p => p.primaryCharacterData.Skill != null) != null &&
                       aiEnv.Level.GetChild<PlayerList>().FirstOrDefault(p => p.primaryCharacterData.Skill != null).HasSkillActiveAvailable()) ?
            (
                new List<KeyValuePair<float, IAIAction>> {
                new KeyValuePair<float, IAIAction>(0, new UseSkillAIAction(aiEnv) { Skill = aiEnv.Level.GetChild<PlayerList>().FirstOrDefault(p => p.primaryCharacterData.Skill != null).primaryCharacterData.Skill }),
                 }
            )
            :
            (
                new List<KeyValuePair<float, IAIAction>> {
                new KeyValuePair<float, IAIAction>(0, new ClickTileAIAction(aiEnv) { Target = tiles.ElementAtOrDefault(Random.Range(0, tiles.Count)) }),
                 }
            );
            //0 is the score/weight. Added for decision algorithm.
        }
    }
}
