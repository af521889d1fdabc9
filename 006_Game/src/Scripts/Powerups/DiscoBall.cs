/*
 * Selects a disco ball's targets by tile tag rather than by the tiles around it. When
 * Powerup.ActivatePowerupFx calls the overridden Init, the cluster it passes is set aside. It is
 * replaced by one holding every available level tile whose Tag is among the configured target
 * types. base.Init stores that cluster, so the base GetAffectedTiles and the collection step work
 * on it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.Powerups
{
    [Component("Scripts/Powerups/DiscoBall", false)]
    public class DiscoBall : Powerup
    {
        private string powerupBoardClear;
        private Level level;
        private Clusterizer clusterizer;
        /// <summary>
        /// The tag list Init filters by. It must be set through TargetTileTypes before activation,
        /// because the filter calls Contains on it.
        /// </summary>
        private List<string> targetTileTypes;

        [AllowNull(false)]
        public List<Variant> Variants { set { } }

        [Category("Config")]
        [Choice("Tags")]
        public List<string> TargetTileTypes { set { targetTileTypes = value; } }

        [Category("Config"), Description("The delay between the activation of the powerup, and the start of the projectiles.")]
        public Time ProjectileDelay { set { } }

        [Category("Config")]
        public string VfxTemplate { set { } }

        [Category("Config")]
        public string VfxDoubleDiscoBallTemplate { set { } }

        [Category("Config")]
        public string MainGlowVfxTemplate { set { } }
        
        private Dictionary<string, string> Tags { get; }
        private bool HasReplaceTile { get; }
        private bool HasTargetTileType { get; }

        /// <summary>
        /// The disco ball hits the board's tiles of its target types.
        /// </summary>
        public override void Init(Cluster baseCluster)
        {
            var targets = new Cluster(ClusterDelay, ProviderType, Tile);
            // ToList takes the matches before any element is added. If no tile matches, the
            // cluster stays empty and the later collection gathers nothing.
            foreach (var tile in Game.Components.Find.First<Level>().AvailableTiles.Where(t => targetTileTypes.Contains(t.Tag)).ToList())
                targets.AddElement(new ClusterElement { Tile = tile });
            base.Init(targets);
        }

        void RefreshItem()
        {
        }

        protected override void OnCreate()
        {
        }

        public override void OnActivate()
        {
        }
        
        protected override void OnActivatePowerupFx(Cluster cluster)
        {
        }

        public override void OnTileReplaced(Tile replacedTo)
        {
        }

        public class Variant
        {
            [Choice("Tags")]
            public string Tag { set { } }

            [FileName("All", "*.*")]
            [AllowNull(false)]
            public GameObject ChildNode { set { } }

            private Dictionary<string, string> Tags { get; }
        }
    }
}
