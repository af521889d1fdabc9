/*
 * Sends a flyer from the parent tile to a UI element and plays an impact effect where it hits.
 * OnStart adds the UI element's screen center plus an offset to the flyer's target position, so
 * FlyerParameters and the offset must be set before start. CreateFlyer then hands the parameters
 * and the UI path to the EventManager.
 */
namespace Game.Scripts
{
    using Events;
    using Flyer;
    using Ixtarex.Engine;
    using Game.Components;

    public class UITargettedFlyerCreator : Component
    {
        /// <summary>
        /// The path of the UI for the flyer target.
        /// </summary>
        private string flyerTargetUIPath;

        /// <summary>
        /// The file name of the VFX that is to be created whe the flyer hits.
        /// </summary>
        private string impactVfxTemplateFilename;

        /// <summary>
        /// Offset of the final flyer position.
        /// </summary>
        private Vector3 flyerTargetPositionOffset;

        /// <summary>
        /// Parameters for the flyer.
        /// </summary>
        private EventManager.FlyerParameters flyerParameters;

        public string FlyerTargetUIPath { set => flyerTargetUIPath = value; }
        public Vector3 FlyerTargetPositionOffset { set => flyerTargetPositionOffset = value; }
        public string ImpactVfxTemplateFilename { set => impactVfxTemplateFilename = value; }
        public EventManager.FlyerParameters FlyerParameters { set => flyerParameters = value; }
        /// <summary>
        /// Looked up again on every use rather than cached.
        /// </summary>
        private Events.EventManager EventManager => Find.First<Events.EventManager>();
        public override void OnStart()
        {
            InitFlyerTargetWorldPosition();
        }

        public void CreateFlyer()
        {
            EventManager.CreateFlyerToTile(Parent as Tile, flyerParameters, flyerTargetUIPath, onHit: (vfx) => CreateVfx(vfx, impactVfxTemplateFilename));
        }

        public void Validate()
        {

        }

        private void CreateVfx(IGameObject flyer, string templateFileName)
        {
            // The effect is parented to the flyer and takes the flyer's local scale and rotation.
            GameObject vfx = flyer.GameObject.CreateChild(templateFileName).GameObject;
            vfx.LocalScale = flyer.GameObject.transform.localScale;
            vfx.WorldRotation = flyer.GameObject.transform.rotation;

            if (vfx != null)
            {
                ParticleEmitter vfxParticles = vfx.GetGameObjectParticleEmitter();
                vfxParticles.Emit();
            }
        }

        private void InitFlyerTargetWorldPosition()
        {
            Find.First<ParamTable>().GetFuncs("UI").Invoke(flyerTargetUIPath, (UI ui) =>
            {
                Vector3? result = ui.Top.Element.GetScreenCenter();

                if (result!= null)
                {
                    // The position is added, not assigned: a center of (100, 50, 0) with offset
                    // (0, 10, 0) adds (100, 60, 0) to whatever target the parameters already held.
                    // When there is no center, the target is left unchanged.
                    flyerParameters.targetPositionInWorldSpace += (Vector3)result + flyerTargetPositionOffset;
                }
            });
        }
    }
}
