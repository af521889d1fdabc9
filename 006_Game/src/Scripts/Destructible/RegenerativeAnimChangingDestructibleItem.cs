/*
 * Destructible whose health reacts to move events. OnStart subscribes to the move,
 * cluster-collection and move-ended events, and OnStop detaches the same three. When a cluster
 * containing its tile is about to be collected, gotHit is set. On the next move event, that flag
 * suppresses the call to Hit, while health is still positive. Move end clears the flag, so it
 * covers at most one move.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Components;
using Game.Scripts.Events;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

 

namespace Game.Scripts.Destructible
{
    public class RegenerativeAnimChangingDestructibleItem : AnimChangingDestructibleItem, IFastAccess
    {
        private bool gotHit = false;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        #region Properties
        /// <summary>
        /// Each access goes through the EventManager singleton; GameLogic and Tile are also looked
        /// up on every access.
        /// </summary>
        private Game.Scripts.Events.EventManager EventManager
        {
            get => Game.Scripts.Events.EventManager.Instance;
        }

        private GameLogic GameLogic
        {
            get => Find.First<GameLogic>();
        }
        private Tile Tile
        {
            get => GameObject.GetComponentInParent<Tile>();
        }
        #endregion
        #region Methods
        public override void OnStart()
        {
            // base
            base.OnStart();
            EventManager.OnMoved += OnMoved;
            EventManager.BeforeClusterCollectionStarted += OnBeforeClusterCollectionStarted;
            GameLogic.OnMoveEnded += OnMoveEnded;
        }
        public override void OnStop()
        {
            // base
            base.OnStop();
            EventManager.OnMoved -= OnMoved;
            EventManager.BeforeClusterCollectionStarted -= OnBeforeClusterCollectionStarted;
            GameLogic.OnMoveEnded -= OnMoveEnded;
        }
        /// <summary>
        /// With positive health and no flag, Hit() runs. A flagged move only clears gotHit, so the
        /// item is not hit on the move in which its cluster was collected.
        /// </summary>
        void OnMoved(Tile obj)
        {
            if(CheckHealthPositive())
            {
                if(!gotHit)
                {
                    Hit();
                }
                else
                {
                    gotHit = false;
                }
            }
        }
        void OnBeforeClusterCollectionStarted(Cluster cluster, bool hasFollowUp)
        {
            // Its tile is the parent Tile, so membership is tested against the tile holding this
            // item.
            if (cluster.TilesInCluster.Contains(Tile))
                gotHit = true;
        }
        void OnMoveEnded()
        {
            gotHit = false;
        }
        #endregion
        #region Constructor
        public RegenerativeAnimChangingDestructibleItem()
        {
        }
        #endregion
        #region IFastAccess
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            FastAccess.SetFastValue<RegenerativeAnimChangingDestructibleItem>(RegenerativeAnimChangingDestructibleItem.__FastAccessMap, this, token, level, value);
        }
        #endregion
    }
}
