/*
 * On cluster activation, schedules one delayed VFX for each tile in the cluster. Each VFX is
 * placed at the tile transform's world position, read when the VFX is spawned.
 */
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Game.Scripts.TapLogic;

namespace Game.Characters.Animators.Decoration
{
    [Component("Animations/CharacterAnimationControllerDecorators/ForEachTileVfxCreator")]
    public class ForEachTileVfxCreator : VfxCreator
    {
        public override void OnSkillClusterActivated(Cluster cluster)
        {
            // ToArray reads the tile sequence once, before the loop starts scheduling.
            var tiles = cluster.TilesInCluster.ToArray();
            foreach (var tile in tiles)
                CreateDelayedVfx(tile);
        }

        public virtual void CreateDelayedVfx(IClusterElement clusterElement)
        {
            CreateDelayedVfx(() => clusterElement.GetTransform().WorldPosition);
        }
    }
}
