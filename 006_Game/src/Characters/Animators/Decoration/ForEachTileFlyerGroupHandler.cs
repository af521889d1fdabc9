/*
 * Spawns flyers group by group when the base class hands over a cluster's tiles, aiming each flyer
 * at the next tile taken from one shared queue. Each group creates as many flyers as its
 * FlyerSettings list has entries. Only that count is read from the group; the settings themselves
 * come from the inherited FlyerSettings, which the base class has already trimmed to the tile
 * count. Every flyer in a group gets that group's StartDelay. Once the queue runs dry, the
 * remaining groups create nothing.
 */
using System;
using System.Collections.Generic;
using Game.Scripts;
using Ixtarex.Engine;

namespace Game.Characters.Animators.Decoration
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationControllerDecorators/ForEachTileFlyerGroupHandler")]
    public class ForEachTileFlyerGroupHandler : ForEachTileFlyerHandler
    {
        #region Nested Classes

        [Serializable]
        public class FlyerGroup
        {
            #region Variables

            public List<ForEachTileSettings> FlyerSettings;
            public Time StartDelay;

            #endregion
        }

        #endregion
        
        #region Variables

        public List<FlyerGroup> FlyerGroups { private get; set; }
        
        private Queue<Tile> targetTiles;

        #endregion

        #region Protected Methods

        protected override void StartFlyers(IEnumerable<Tile> tiles)
        {
            // The queue is rebuilt on every activation, so tiles left unused by the previous
            // cluster are dropped.
            targetTiles = new Queue<Tile>(tiles);

            foreach (FlyerGroup group in FlyerGroups)
            {
                StartFlyerGroup(group);
            }
        }

        #endregion

        #region Private Methods

        private void StartFlyerGroup(FlyerGroup flyerGroup)
        {
            for (int i = 0; i < flyerGroup.FlyerSettings.Count; i++)
            {
                StartFlyer(flyerGroup.StartDelay);
            }
        }

        #endregion

        #region Flyer Handling
        
        private void StartFlyer(Time delay)
        {
            // This guard is what stops spawning when there are more group entries than tiles. It
            // also covers an empty settings list, where the modulo below would divide by zero.
            if (targetTiles.Count == 0 || FlyerSettings.Count == 0)
                return;

            Tile targetTile = targetTiles.Dequeue();
            // The index is the number of tiles left after the dequeue. With 3 tiles and 2
            // settings, the flyers get indices 2, 1 and 0 and use settings 0, 1 and 0.
            int index = targetTiles.Count;
            
            ForEachTileSettings flyerSetting = FlyerSettings[index % FlyerSettings.Count];
            
            UnitObjectCreator unitObjectCreator = GameObject.FindComponent<UnitObjectCreator>();
            GameObject flyer = unitObjectCreator.CreateFromEncodedJson(flyerSetting.UnitObjectCreationData);
            // The flyer is kept inactive until its selector and flyer handler have been
            // configured, and is switched on at the end.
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
                        // The selector receives the same index that chose the flyer's settings.
                        target.Index = index;
                    }
                }
            }
            
            GameObjectFlyerHandler flyerHandler = flyer.GetComponent<GameObjectFlyerHandler>();
            flyerHandler.TargetDestination = targetTile.transform;
            
            // The delay is per group, so all flyers of one group share one starting delay.
            flyerHandler.FlyerStartingDelay = delay;
            flyerHandler.IsUpdateFlyerPositionEnabled = true;
            
            flyer.SetActive(true);
        }

        #endregion
    }
}
