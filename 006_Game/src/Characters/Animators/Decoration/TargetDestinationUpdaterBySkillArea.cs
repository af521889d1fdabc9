/*
 * Hands each activated skill cluster to GameObjectLocationsManager as TargetSkillCluster. Each
 * activation overwrites the cluster stored by the previous one.
 */
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;

namespace Game.Characters.Animators.Decoration
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationControllerDecorators/TargetDestinationUpdaterBySkillArea")]
    public class TargetDestinationUpdaterBySkillArea : Decorator
    {
        #region Mono Methods

        public override void OnSkillClusterActivated(Cluster cluster)
        {
            base.OnSkillClusterActivated(cluster);
            
            GameObjectLocationsManager gameObjectLocationsManager = GameObject.FindComponent<GameObjectLocationsManager>();
            gameObjectLocationsManager.TargetSkillCluster = cluster;
        }

        #endregion
    }
}
