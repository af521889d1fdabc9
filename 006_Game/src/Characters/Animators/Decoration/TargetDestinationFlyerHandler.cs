/*
 * On skill cluster activation, spawns a single flyer from the first FlyerSettings entry. It aims
 * the flyer at the tile that GameObjectLocationsManager reports as the TargetTile for the
 * mediator's current target, gives it StartFlyerDelay and then activates it. The cluster passed in
 * is forwarded to the base class but not used to choose the destination. Debug lines record the
 * tile, character and target positions at launch.
 */
using Game.Scripts;
using Game.Scripts.TapLogic;
using Ixtarex.Engine;
using Ixtarex.Logs;

namespace Game.Characters.Animators.Decoration
{
    [Ixtarex.Engine.Component("Animations/CharacterAnimationControllerDecorators/TargetDestinationFlyerHandler")]
    public class TargetDestinationFlyerHandler : Decorator
    {
        #region Variables

        public Time StartFlyerDelay { private get; set; }

        #endregion

        #region Mono Methods

        public override void OnSkillClusterActivated(Cluster cluster)
        {
            base.OnSkillClusterActivated(cluster);
            StartFlyerFx();
        }

        #endregion

        #region Private Methods

        private void StartFlyerFx()
        {
            // Always the first entry; any other entries in FlyerSettings play no part here.
            ForEachTileSettings flyerSetting = FlyerSettings[0];
            UnitObjectCreator unitObjectCreator = GameObject.FindComponent<UnitObjectCreator>();
            GameObject flyer = unitObjectCreator.CreateFromEncodedJson(flyerSetting.UnitObjectCreationData);
            // The flyer stays inactive until its destination and delay have been set.
            flyer.SetActive(false);
            
            GameObjectLocationsManager locationsManager = GameObject.FindComponent<GameObjectLocationsManager>();
            // The destination comes from the mediator's target through the locations manager, not
            // from the activated cluster.
            Tile tile = locationsManager.GetTile(Locations.TargetTile, GameObject.GameObjectMediator.Target);
            GameObjectFlyerHandler flyerHandler = flyer.GetComponent<GameObjectFlyerHandler>();
            flyerHandler.TargetDestination = tile.transform;
            
            Ixtarex.Logs.Log.Debug(GetType().Name, $"FlyerHandler=[{flyerHandler.TargetDestination}], Target tile transform=[{tile.transform.Position}], charPosition=[{locationsManager.Character.Transform.WorldPosition}]");
            Ixtarex.Logs.Log.Debug(GetType().Name, $"Enemy Transform=[{locationsManager.Target.Transform.WorldPosition}], displacement from char = {locationsManager.Character.GetTransform().GetWorldDisplacement(locationsManager.Target.Transform)}");
            Ixtarex.Logs.Log.Debug(GetType().Name, $"Is char hierarchy updated? {locationsManager.Character.Transform.IsHierarchyUpdated}");
            
            // The delay is assigned after the debug output and before activation, so it is in
            // place when the flyer is switched on.
            flyerHandler.FlyerStartingDelay = StartFlyerDelay;
            flyer.SetActive(true);
        }

        #endregion
    }
}
