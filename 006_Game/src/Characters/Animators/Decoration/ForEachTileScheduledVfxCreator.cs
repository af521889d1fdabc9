/*
 * Per-tile VFX creator that also sets the durations of its "vfxCreationTimer" and "vfxTimer"
 * timers. On cluster activation it stores the cluster's tiles and calls
 * CyclingDurationPassedSlowFastBrake, instead of scheduling one VFX per tile. Its per-element
 * CreateDelayedVfx override has an empty body.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Game.CharacterSkills;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game.Characters.Animators.Decoration
{
    [Component("Animations/CharacterAnimationControllerDecorators/ForEachTileScheduledVfxCreator")]
    public class ForEachTileScheduledVfxCreator : ForEachTileVfxCreator
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SkillDirection direction;
        /// <summary>
        /// These setters write straight into the named timers, so no field keeps the value.
        /// </summary>
        public Time VfxCreationDuration { set => GetTimer("vfxCreationTimer").Duration = value; }
        public Time VfxDuration { set => GetTimer("vfxTimer").Duration = value; }
        public SkillDirection Direction { set => value.GetFast(ref direction); }

        private IEnumerable<Scripts.Tile> affectedTiles;

        public override void OnSkillClusterActivated(Cluster cluster)
        {
            affectedTiles = cluster.TilesInCluster;
            // It is called with null for both arguments.
            CyclingDurationPassedSlowFastBrake(null, null);
        }

        public override void CreateDelayedVfx(IClusterElement clusterElement)
        {
        }
    }
}
