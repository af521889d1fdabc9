/*
 * A component that keeps a CameraBrain and a CameraComponent and hooks into start, activation and
 * every update.
 */
using Ixtarex;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    public class CameraSnapper : Component
    {
        CameraBrain cameraBrain;
        CameraComponent camera;

        public override void OnStart()
        {
        }

        public override void OnActivate()
        {
        }

        void SetupCamera()
        {
        }

        public override void OnUpdate()
        {
        }
    }
}
