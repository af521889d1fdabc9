using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Components;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using Game.Scripts.Powerups;
using Game.Scripts;
using Game.Scripts.Stages;
using Game.DataTables;
using Ixtarex.Aspects;

namespace Game.Scripts.Powerups
{
    public partial class PowerupCombinator : Component, IPausable, IFastAccess
    {
        public PowerupCombinator() {}

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        string mergeVfxTemplateFilename;

        Level level = null;
        StagedLevel stagedLevel = null;
        TileConnectionDataTable tileConnectionDataTable = null;
        ItemDataTable itemDataTable = null;

        public Time MergeDuration { protected get; set; }


        [FileName("All", "*.tx")]
        public string MergeVfxTemplateFilename { set => mergeVfxTemplateFilename = value; }

        PowerupCombo comboData      = null;
        Tile[] tiles                = null;
        /// <summary>
        /// IsMerging stops the per-frame combo search. mergeHappening makes Merge return at once
        /// while it is set.
        /// </summary>
        public bool IsMerging      { get; private set; } = false;
        bool mergeHappening         = false; 

        /// <summary>
        /// The fewest tiles a cluster needs, and the fewest a combo cluster needs.
        /// </summary>
        public int MinClusterSize { get; set; }
        public int MinComboClusterSize { get; set; }

        /// <summary>
        /// A state above the plain one is reached while a combo is found.
        /// </summary>
        public bool CheckCurrentState(PowerupState state)
        {
            return state == PowerupState.ShortComboTime || comboData != null;
        }

        /// <summary>
        /// Only tiles of the ball tile's type may join its clusters.
        /// </summary>
        public bool IsAllowedType(Tile ballTile, ObjectType type)
        {
            return ballTile != null && ballTile.type == type;
        }

        /// <summary>
        /// The cluster of the tile and the tiles connected to it; null when none is connected.
        /// </summary>
        public void MakeConnectedClusterWithCluster(Tile tile, List<Tile> connectedTiles, out Cluster cluster)
        {
            cluster = null;
            if (connectedTiles == null || connectedTiles.Count == 0)
            {
                return;
            }

            cluster = new Cluster(Time.Zero, ClusterProviderType.PreCluster, tile);
            cluster.AddElement(new ClusterElement { Tile = tile });
            foreach (var connectedTile in connectedTiles)
            {
                cluster.AddElement(new ClusterElement { Tile = connectedTile });
            }
        }

        /// <summary>
        /// The level's powerup tiles, which the level's end sets off.
        /// </summary>
        public Cluster CreateClusterForLevelEndBomb(Level level)
        {
            var cluster = new Cluster(Time.Zero, ClusterProviderType.LevelFinish);
            foreach (var powerupTile in level.AllTiles.Where(t => t.IsPowerup))
            {
                cluster.AddElement(new ClusterElement { Tile = powerupTile });
            }
            return cluster;
        }

        public override void OnStart()
        {
            level					     = GameObject.GetComponent<Level>();
            stagedLevel = GameObject.GetComponent<StagedLevel>();
            tileConnectionDataTable      = GameObject.GetComponent<TileConnectionDataTable>();
            itemDataTable                = GameObject.GetComponent<ItemDataTable>();
        }

        /// <summary>
        /// Runs after every update. Clusters are rebuilt from all child tiles each frame, and at
        /// most one merge starts per frame.
        /// </summary>
        public override void OnPostUpdate()
        {
            // evaluate combos only if not already merging
            if (IsMerging)
                return;

            var clusterHighlighter = GameObject.GetComponent<ClusterHighlighter>();

            var level              = GameObject.GetComponent<Level>();
            var stagedLevel        = GameObject.GetComponent<StagedLevel>();
            
            int levelWidth = 0, levelHeight = 0;
            level.GetLevelSize(out levelWidth, out levelHeight);
            var clusterizer        = new PrimitiveClusterizer(level.IsTileClusterable, levelWidth, levelHeight);

            tiles                  = level.GameObject.GetComponentsInChildren<Tile>().ToArray();
            // Tiles with type code 18 join clustering even outside the active stage, so clusters
            // that contain one can be found and skipped below.
            var clusters           = clusterizer.Clusterize(tiles.Where(t => 
                                        t != null &&
                                        (stagedLevel.IsCurrentStageActive(t.StageSurvivalInfo) || t.Config.TypeCode == 18)
                                    ).Select(t => new ClusterNodeTile(t.Config.Type[0], t.IsRemovable, t, t.Config.Layer)).ToList());

            // run all powerup combos over all tiles
            var tileConnectors      = new TileConnectors(level);
            foreach (var cluster in tileConnectionDataTable.PowerupCombos)
            {
                // For each combo in table order, every cluster with at least one matching node is
                // a candidate.
                foreach (var node in clusters.Where(cl => cl.Nodes.Any(n => cluster.CheckCombo(tileConnectors, n.Value.Tile))))
                {
                    // Clusters of fewer than 3 tiles never merge.
                    if (node.Nodes.Count < 3)
                        continue;
                    if (node.Nodes.Any(nd => nd.Value.Tile.Config.TypeCode == 18)) {
                        continue;
                    }

                    var tilesInCluster = node.Nodes.Select(n => n.Value.Tile).Where(t => t != null);

                    // if found combo, start destroying cluster with merge animation
                    comboData = cluster;
                    Merge(node);
                    // Returning here keeps a second cluster from merging in the same frame.
                    return;
                }
            }
        }

        public void Merge(Cluster cluster)
        {
            if (mergeHappening)
                return;
            mergeHappening = true;

            // Every tile is pinned before the coroutine starts, so they are already pinned on its
            // first step.
            for (int i = 0; i < cluster.Count; i++)
            {
                cluster.ElementAt(i).Tile.Pinned = true;
            }

            State.StartCoroutine(MergeCoroutine(cluster));
        }

        /// <summary>
        /// With a midVfx, nodes are taken in buckets of up to 4, or up to 9 with bigVfx when there
        /// are more than 8. For example, 10 nodes give one bigVfx over 9 nodes and a final effect
        /// over the last 1. 6 nodes give one midVfx over 4 and a final effect over the 2 left; 4
        /// nodes give the final effect over all 4, as a bucket always leaves nodes for it.
        /// </summary>
        void SpawnCombo(Cluster cluster) 
        {
            EventManager.Instance?.OnComboSpawned?.Invoke(cluster.ElementAt(0).Tile);
            string vfxToSpawn = comboData.vfxToSpawn;
            if (comboData.midVfx != null)
            {
                vfxToSpawn = comboData.midVfx;
                var buckSiz = Math.Min(4, cluster.Count);
                if (cluster.Count > 8)
                {
                    vfxToSpawn = comboData.bigVfx;
                    buckSiz = Math.Min(9, cluster.Count);
                }

                int sum = (cluster.Count - 1) / buckSiz;
                int mod = cluster.Count % buckSiz;
                var count = 0;
                for (int i = 0; i < sum; ++i)
                {
                    if (mod > 0)
                    {
                        ++count;
                    }
                        
                    JObject vfx = new JObject();

                    var baseCluster = cluster.ElementAt(0).Tile;
                    SpawnVfxOverCluster(baseCluster, vfxToSpawn, vfx, count);

                    for (int j = 0; j < buckSiz; j++) {
                        // Nodes are removed from the front, so the next bucket again starts at
                        // index 0. This changes the caller's cluster.
                        cluster.RemoveTileFromCluster(cluster.ElementAt(0).Tile);
                    }
                }
            }
            
            JObject vfx2 = new JObject();

            var baseClusterz = cluster.ElementAt(0).Tile;
            // The final effect, with count -1, covers whatever nodes remain.
            var vfxObj = SpawnVfxOverCluster(baseClusterz, vfxToSpawn, vfx2, -1);

            var inputBlock = GameObject.GetScope<InputBlockScope>("InputBlock");

            // Input stays blocked from the moment the final effect activates until it stops.
            vfxObj.OnActivate += (vfx) => inputBlock.IsBlocked = true;

            vfxObj.OnStop += (vfx) => inputBlock.IsBlocked = false;
        }

        /// <summary>
        /// The merge: on the next frame the combo's effects go over the cluster, then its tiles
        /// leave the board (the merge destroys the cluster) and merging ends.
        /// </summary>
        private IEnumerator MergeCoroutine(Cluster cluster)
        {
            IsMerging = true;
            var mergedTiles = cluster.TilesInCluster.ToList();
            yield return null;
            SpawnCombo(cluster);
            foreach (var tile in mergedTiles)
                level.SilentDiscardTile(tile);
            mergeHappening = false;
            IsMerging = false;
        }

        /// <summary>
        /// An effect over the cluster at its base tile: made now, shown on the world clock's next
        /// tick and stopped once the merge's length has passed.
        /// </summary>
        private ComboVfx SpawnVfxOverCluster(Tile baseTile, string vfxToSpawn, JObject vfx, int count)
        {
            var comboVfx = new ComboVfx(State.SpawnEffect(vfxToSpawn, baseTile.Position));
            World.TimeManager.Add(Time.Zero, comboVfx.Activate);
            World.TimeManager.Add(MergeDuration, comboVfx.Stop);
            return comboVfx;
        }
    }
}
