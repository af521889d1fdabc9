/*
 * Picks the click on the largest possible cluster by tile count. CalcFitnessFunction pairs each
 * cluster's Count with a click on its FirstTile and sorts the pairs ascending, so ChooseAction
 * takes the last entry. With no clusters, LastOrDefault gives a default pair and the result is
 * null.
 */
namespace Game.AI.Agents
{
    using System;
    using System.Collections.Generic;
    using Ixtarex.Engine;
    using Game.AI;
    using System.Linq;
    using Game.Scripts;

    public class PlayerAgent : IAIAgent
    {
        private readonly AIEnvironment aiEnvironment;
        public AIEnvironment AIEnvironment => aiEnvironment;
        
        private List<KeyValuePair<float, IAIAction>> actions;

        private World world;

        public PlayerAgent(AIEnvironment aiEnvironment)
        {
            this.aiEnvironment = aiEnvironment;
        }
        
        /// <summary>
        /// The best move: the last of the moves sorted by score.
        /// </summary>
        public IAIAction ChooseAction()
        {
            CalcFitnessFunction();
            return actions.LastOrDefault().Value;
        }

        private void CalcFitnessFunction()
        {
            var aux = AIEnvironment.Level.PossibleClusters.Select(cluster => {

                IAIAction aiAction = new ClickTileAIAction(AIEnvironment);

                ((ClickTileAIAction)aiAction).Target = cluster.FirstTile;
                
                return new KeyValuePair<float, IAIAction>(cluster.Count, aiAction);

            }).ToList();
            
            // List.Sort is not stable, so among clusters of equal size it is not fixed which one
            // ends up last.
            aux.Sort((first, second) => { return first.Key.CompareTo(second.Key); } );

            actions = aux;
        }
    }
}
