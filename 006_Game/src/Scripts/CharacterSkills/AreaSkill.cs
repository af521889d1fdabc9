/*
 * Aims area skills at a tile cluster. The tiles a skill can take are grouped by tag, and each
 * group becomes one cluster. A subclass scores each cluster's placement, and the best-scored
 * cluster becomes the VFX cluster and the target.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;

namespace Game.Scripts.CharacterSkills
{
    public abstract class AreaSkill : CharacterSkill, IAreaSkill, IFastAccess
    {
        public AreaOfEffect AreaOfEffect { set { } }
        public int SectionCount { set { } }
        protected override void OnSkillStart() { }
        protected override void OnSkillStop() { }
        /// <summary>
        /// Aims at the best placed cluster of the tiles the skill can take, one a tile colour.
        /// </summary>
        protected override void PrepareSkill()
        {
            // The highest score wins, and on a tie the earlier group wins. With no tiles,
            // FirstOrDefault gives null, so TargetTile is null too.
            ClusterForVFX = CollectAvailableTiles().GroupBy(t => t.Tag).Select(NewCluster).OrderByDescending(CalculatePlacementScore).FirstOrDefault();
            TargetTile = ClusterForVFX?.FirstTile;
        }
        private static Cluster NewCluster(IEnumerable<Tile> tiles)
        {
            // GroupBy yields only non-empty groups, so First always finds a tile. The cluster
            // starts at zero time as a RegularSkill cluster.
            var cluster = new Cluster(Time.Zero, ClusterProviderType.RegularSkill, tiles.First());
            foreach (var tile in tiles)
                cluster.AddElement(new ClusterElement { Tile = tile });
            return cluster;
        }
        /// <summary>
        /// A higher score is better; ColorClearSkill scores a cluster by its tile count.
        /// </summary>
        protected abstract float CalculatePlacementScore(Cluster tiles);
    }
}
