/*
 * Keeps the default camera's field of view fixed along one axis. At start, and again on every
 * renderer orientation change, it re-applies the camera's current FOV through either the
 * horizontal or the vertical setter, based on FovMode.
 */
using Ixtarex.Engine;

namespace Game.Components
{
    public class CameraFovForceSetter : Component
    {
        private CameraComponent.FOVModeType fovMode;
        /// <summary>
        /// The assigned angle is not stored; setting it only re-applies the camera's existing FOV.
        /// </summary>
        public Angle FOV { set => this.SetFov(); }
        public CameraComponent.FOVModeType FovMode { set => this.fovMode = value; }

        protected override void OnCreate()
        {
            Renderer.OrientationChanged += this.SetFov;
        }

        public override void OnStart()
        {
            this.SetFov();
        }

        private void SetFov()
        {
            // Any mode other than Horizontal or Vertical leaves the camera unchanged.
            switch ( fovMode )
            {
                case CameraComponent.FOVModeType.Horizontal:
                    Renderer.DefaultCamera.SetFOVOnHorizontal(Renderer.DefaultCamera.FOV);
                    break;

                case CameraComponent.FOVModeType.Vertical:
                    Renderer.DefaultCamera.SetFOVOnVertical(Renderer.DefaultCamera.FOV);
                    break;
            }
        }
    }
}
