/*
 * Picks the move that clicks the possible cluster with the highest ClusterScore. Each ChooseAction
 * call rebuilds the scored list from the level's current possible clusters and returns the entry
 * with the largest key. With no clusters, FirstOrDefault yields a default pair, so the result is
 * null. A cluster whose score is flagged stale first has its flag cleared and its score
 * recomputed, both written through reflection into its non-public field and setter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Game.Components;
using Game.Scripts;

namespace Game.AI.Agents
{
    public class GreatestClusterAgent : IAIAgent
    {
        private List<KeyValuePair<float, IAIAction>> actions;
        private AIEnvironment aiEnv;


        public GreatestClusterAgent(AIEnvironment aiEnvironment)
        {
            aiEnv = aiEnvironment;
        }

        /// <summary>
        /// The click on the cluster with the greatest score.
        /// </summary>
        public IAIAction ChooseAction()
        {
            CalcFitnessFunction();
            // OrderByDescending is stable, so among equal scores the cluster that comes first in
            // PossibleClusters wins.
            return actions.OrderByDescending(action => action.Key).FirstOrDefault().Value;
        }

        private void CalcFitnessFunction()
        {
            Level level = aiEnv.Level;
            // Throws once the level's simulation is over, so a call after the end fails instead of
            // choosing a move.
            if (aiEnv.Level.IsSimulationOver)
            {
                throw new Exception("GreatestClusterAgent does not need to simulate a level!");
            }

            actions = level.PossibleClusters.Select((cluster) =>
            {
                if (cluster.ClusterScoreNeedsRefresh)
                {
                    FieldInfo clusterScoreNeedsRefreshInfo = cluster.GetType().GetField("clusterScoreNeedsRefresh", BindingFlags.Instance | BindingFlags.NonPublic);
                    clusterScoreNeedsRefreshInfo.SetValue(cluster, false);
                    PropertyInfo clusterScoreProperty = typeof(Scripts.TapLogic.Cluster).GetProperty("ClusterScore", BindingFlags.Instance | BindingFlags.Public);
                    MethodInfo setPublicPropertyMethod = typeof(Scripts.TapLogic.Cluster).GetMethod("set_" + clusterScoreProperty.Name, BindingFlags.NonPublic | BindingFlags.Instance);
                    setPublicPropertyMethod.Invoke(cluster, new object[] { cluster.ComputeClusterScore() });
                }

                // The click targets the cluster's first Tile component.
                IAIAction aiAction = new ClickTileAIAction(aiEnv)
                {
                    Target = cluster.GetFirstComponent<Tile>()
                };
                return new KeyValuePair<float, IAIAction>(cluster.ClusterScore, aiAction);
            }).ToList();
        }
    }
}
