/*
 * On each skill cluster activation, trims the inherited FlyerSettings to at most one entry per
 * tile and then starts one flyer per tile in the cluster. Each flyer is built from the first
 * setting, aimed at its tile's transform and given StartFlyersDelay. StartFlyers and StartFlyer
 * are virtual so that subclasses can change how tiles are turned into flyers. The untrimmed list
 * is kept in allFlyerSettings, so each trim starts from the full configuration.
 */
using System;
using System.Collections.Generic;
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;

namespace Game.Characters.Animators.Decoration
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationControllerDecorators/ForEachTileFlyerHandler")]
    public class ForEachTileFlyerHandler : Decorator
    {
        #region Variables

        public Time StartFlyersDelay { private get; set; }

        /// <summary>
        /// Snapshot of FlyerSettings taken on the first activation. Because FlyerSettings is cut in
        /// place, this copy is the only record of the full list.
        /// </summary>
        private List<ForEachTileSettings> allFlyerSettings;

        #endregion
        
        #region Mono Methods

        public override void OnSkillClusterActivated(Cluster cluster)
        {
            base.OnSkillClusterActivated(cluster);

            // The cluster's tiles are copied into a list so the count and the iteration below read
            // the same fixed set.
            List<Tile> tiles = new List<Tile>(cluster.TilesInCluster);
            
            // Trims FlyerSettings in place to at most one entry per tile. Each activation starts
            // again from the full configured list.
            UpdateFlyersCount(tiles.Count);
            
            StartFlyers(tiles);
        }

        #endregion

        #region Private Methods

        private void UpdateFlyersCount(int count)
        {
            // The copy is made lazily, once. Later activations restore from it, so entries added
            // to FlyerSettings after that first call are overwritten.
            if (allFlyerSettings == null)
                allFlyerSettings = new List<ForEachTileSettings>(FlyerSettings);
            FlyerSettings.Clear();
            FlyerSettings.AddRange(allFlyerSettings);
            
            // Example: with 5 configured settings, a 3-tile cluster keeps settings 0 to 2. A
            // following 7-tile cluster gets all 5 back.
            if (FlyerSettings.Count > count)
                FlyerSettings.RemoveRange(count, FlyerSettings.Count - count);
        }

        #endregion
        
        #region Protected Methods

        protected virtual void StartFlyers(IEnumerable<Tile> tiles)
        {
            foreach (Tile tile in tiles)
            {
                StartFlyer(tile);
            }
        }

        protected virtual void StartFlyer(Tile tile)
        {
            // Every tile uses the first setting, so in this class the trim only matters to
            // subclasses that index into the list.
            ForEachTileSettings flyerSetting = FlyerSettings[0];
            
            UnitObjectCreator unitObjectCreator = GameObject.FindComponent<UnitObjectCreator>();
            GameObject flyer = unitObjectCreator.CreateFromEncodedJson(flyerSetting.UnitObjectCreationData);
            flyer.SetActive(false);
            
            if (flyerSetting.HasFlyerTemplateNameSelector)
            {
                var selector = new FlyerTemplateNameSelector[]
                {
                    flyer.GetComponent<FlyerTemplateNameSelector>()
                };
                
                for (int i = 0; i < selector.Length; i++)
                {
                    FlyerTemplateNameSelector target = selector[i];
                    
                    if (target != null)
                    {
                        // The base handler gives every selector index 0, matching the single
                        // setting it uses.
                        target.Index = 0;
                    }
                }
            }

            GameObjectFlyerHandler flyerHandler = flyer.GetComponent<GameObjectFlyerHandler>();
            flyerHandler.TargetDestination = tile.transform;
            // All flyers share one starting delay here, unlike the per-group delays in the
            // subclass.
            flyerHandler.FlyerStartingDelay = StartFlyersDelay;
            
            flyerHandler.IsUpdateFlyerPositionEnabled = true;
            
            flyer.SetActive(true);
        }

        #endregion
    }
}
