/*
 * Keeps tutorial markers on the tile they point at when that tile is replaced. It listens to the
 * event manager's OnTileReplacing between OnStart and OnStop; on each replacement, every
 * TutorialAffectedTileComponent under this object is reparented onto the object of the tile being
 * replaced, not the new tile.
 */
namespace Game.Scripts.ChameleonBox
{
    using Ixtarex.Aspects;
    using BoardElements;
    using Events;
    using Ixtarex.Engine;
    using Ixtarex.Util;

    [Component("Scripts/LevelMechanics/ChameleonBox/Tutorial")]
    public class Tutorial : Component
    {
        #region Properties

        private EventManager EventManager => ComponentCache.Get<EventManager>(this, out _);

        #endregion

        #region Methods

        public override void OnStart()
        {
            this.EventManager.OnTileReplacing += OnTileReplacing;
        }

        public override void OnStop()
        {
            this.EventManager.OnTileReplacing -= OnTileReplacing;
        }

        private void OnTileReplacing(Tile newTile, Tile tileToReplace)
        {
            var gameObject = tileToReplace.GameObject;
            MoveTutorialAffectedTileComponentsTo(gameObject);
        }

        private void MoveTutorialAffectedTileComponentsTo(GameObject gameObject)
        {
            var tutorialAffectedTileComponents = this.GameObject.GetComponentsInChildren<TutorialAffectedTileComponent>();

            foreach (var component in tutorialAffectedTileComponents)
            {
                MoveTutorialAffectedTileComponentTo(component, gameObject);
            }
        }

        private void MoveTutorialAffectedTileComponentTo(TutorialAffectedTileComponent component, GameObject gameObject)
        {
            // Passing false keeps the marker's local position, rotation and scale, so it sits at
            // the same offset on its new parent.
            component.transform.SetParent(gameObject.transform, false);
        }

        #endregion
    }
}
