/*
 * Spawns a reward item when a collected cluster's chain length calls for one. The ClusterCollected
 * listener is added in OnStart and removed in OnStop. It skips collector clusters and asks
 * IsItemRequiredForChainLength for a reward name. SpawnReward then places that item on a random
 * chain tile and moves it toward the cluster's centre tile, with a popup showing the tile count
 * plus the combo count.
 */
using System;
using System.Linq;
using Game.Components;
using Game.DataTables;
using Game.Scripts.Collectors;
using Game.Scripts.Destructible;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Cluster = Game.Scripts.TapLogic.Cluster;
using String = Ixtarex.Util.String;
using Util = Ixtarex.Util.Util;

namespace Game.Scripts
{
    public partial class Rewarding : Ixtarex.Engine.Component
    {
        [System.ComponentModel.Category("Config")]
        public int ChainLengthTier1 { set; private get; }
        
        public int ChainLengthTier2 { set; private get; }

        public int ChainLengthTier3 { set; private get; }

        public int ChainLengthTier4 { set; private get; }

        private Clusterizer clusterizer;
        private Game.DataTables.TileConnectionDataTable tileConnectionDataTable;
        private Game.DataTables.ItemDataTable itemDataTable;
        private Level level;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public override void OnStart()
        {
            AddListener<ClusterCollectedEvent>(ClusterCollected);
        }

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public override void OnStop()
        {
            RemoveListener<ClusterCollectedEvent>(ClusterCollected);
        }

[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public override void OnUpdate()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ClusterCollected(Cluster cluster)
        {
            // Clusters of collector tiles never yield a reward.
            if (cluster.IsCollectorTile()) return;
            
            var chainLength = cluster.Count;

            if (IsItemRequiredForChainLength(chainLength, out var reward))
            {
                SpawnReward(reward, cluster, cluster.GetCenterTile());
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void SpawnReward(string reward, Cluster baseCluster, Tile tileToReplace)
        {
            var levelManager = GetSingleton<LevelManager>();
            var level = levelManager.GetCurrentLevel();
            var chainElements = baseCluster.GetChainTiles(false);
            var chainElementsPositions = chainElements.Select(e => e.GridPosition).ToList();
            var chainCenterTilePos = tileToReplace.GameObject.WorldPosition;

            // A candidate must have at least one horizontal and one vertical neighbour inside the
            // chain and must not sit at the centre tile's world position. It therefore lies where
            // the chain turns or crosses, not on its centre.
            var winner = Util.PickRandom(chainElements.Where(e =>
                e.HorizontalNeighbours.Intersect(chainElementsPositions).Count() > 0
                && e.VerticalNeighbours.Intersect(chainElementsPositions).Count() > 0
                && e.Position != chainCenterTilePos).ToList());
            
            // If the pick yields null, nothing is spawned.
            if (winner is null) return;
            
            var item = String.Pool(reward);
            var itemComponent = item.GetComponent<IReleaseable>();
            // The pooled item is attached to the chosen tile with forced content release turned
            // off.
            itemComponent.ForceReleaseContentEnabled = false;
            itemComponent.ParentTileGameObject = winner.GameObject;
            // The popup shows tile count plus combo count, e.g. a 7-tile cluster with a combo of 2
            // shows 9.
            item.GetComponent<RewardPopup>()?.SetText((baseCluster.Count + baseCluster.ComboCount).ToString());
            var tilePos = level.Board.GetRealWorldPositionFromBoardSpace(
                baseCluster.GetCenterTile().Position
            );

            // The item starts over the chosen tile and moves, with no delay, to the centre tile's
            // board position shifted by -0.1 on z.
            item.Position = level.Board.GetRealWorldPositionFromBoardSpace(winner.GridPosition);
            item.MoveTo(tilePos + new Vector3(0, 0, -0.1f), delay: 0f);
            item.GetComponent<RewardPopup>()?.DelayedDeath();
        }
    };
}
