/*
 * An Explosive powerup that reports no cluster provider type. When its effect activates, it hides
 * both its Activator and its own GameObject and resets the player's row-clear usage counter
 * through PlayerProfileManager.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game.Scripts.TapLogic;
using Ixtarex.Aspects;

namespace Game.Scripts.Powerups
{
    /** 
        This logic blasts all tiles from a row.
    */
    public class RowClearBlast : Explosive, IFastAccess
    {
        private readonly string animationTemplate = "/content/gameplay/tiles/StarBurst_01.tx";
        private float? minEdgeOfLevel;

        public override ClusterProviderType ProviderType => ClusterProviderType.None;
        
        /// <summary>
        /// Start of level in X axis, with back offset to make sure tiles are removed
        /// </summary>
        private float? MinEdgeOfLevel
        {
            get
            {
                if (minEdgeOfLevel == null)
                {
                    var level = GameObject.Parent.GetComponent<Level>();

                    minEdgeOfLevel = (level.FirstTile
                                     * TileSize * 0.9f // correction for asymmetric levels...
                                     + level.Rotation * new Vector3(TileSize / 2, 0, 0)
                                     - new Vector3(20f, 0, 0)).X;
                }

                return minEdgeOfLevel;
            }
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// Both objects are deactivated before the stat reset. The counter is cleared on every
        /// activation, whatever cluster is passed in.
        /// </summary>
        protected override void OnActivatePowerupFx(Cluster cluster)
        {
            Activator.SetActive(false);
            GameObject.SetActive(false);

            GameObject.Scene.Game.Get<PlayerProfileManager>().ResetStat(GlobalProfileStat.CounterRowClearUsed);
        }
    }
}
