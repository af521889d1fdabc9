/*
 * On each skill cluster activation, sets the locations manager's ClonedCluster. With
 * IsBallFilterEnabled, it gets a new Cluster built from the activated one and reduced to tiles
 * that hold a game object whose mediator state contains "Ball". Otherwise it is reset to null, so
 * a filtered cluster from an earlier activation does not linger.
 */
using System.Linq;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;

namespace Game.Characters.Animators.Decoration
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationControllerDecorators/TargetDestinationUpdaterByCluster")]
    public class TargetDestinationUpdaterByCluster : Decorator
    {
        public bool IsBallFilterEnabled { private get; set; }
        
        #region Mono Methods

        public override void OnSkillClusterActivated(Cluster cluster)
        {
            base.OnSkillClusterActivated(cluster);
            
            GameObjectLocationsManager gameObjectLocationsManager = GameObject.FindComponent<GameObjectLocationsManager>();

            if (IsBallFilterEnabled)
            {
                // Tiles are removed from this new Cluster, never from the cluster passed in.
                Cluster filteredCluster = new Cluster(cluster);

                // ToList collects the tiles to drop before any removal, so the cluster is not
                // changed while it is being enumerated.
                filteredCluster.TilesInCluster
                    .Where(tile => !tile.GetGameObjects().Any(gameObject =>
                    {
                        // A missing mediator or a null state counts as "not a ball". The Contains
                        // test is case-sensitive: a state of "RedBall" keeps the tile, while
                        // "redball" does not.
                        string gameObjectState = gameObject.GameObjectMediator?.State;
                        return gameObjectState != null && gameObjectState.Contains("Ball");
                    }))
                    .ToList()
                    .ForEach(nonBallTile => filteredCluster.RemoveTileFromCluster(nonBallTile));

                gameObjectLocationsManager.ClonedCluster = filteredCluster;
                return;
            }
            
            gameObjectLocationsManager.ClonedCluster = null;
        }

        #endregion
    }
}
