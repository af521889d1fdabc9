using System;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The animations of a camera component: its field of view moved over time.
    /// </summary>
    public static class CameraAnimation
    {
        public static CameraAnimationController ControllerOf(GameObject gameObject)
        {
            return gameObject.GetComponent<CameraAnimationController>() ?? gameObject.AddComponent<CameraAnimationController>();
        }

        public static CameraAnimationController GetAnimationController(this CameraComponent camera) => ControllerOf(camera.GameObject);

        /// <summary>
        /// Moves the field of view to target as the configuration says, then calls onComplete.
        /// </summary>
        public static void InterpolateFOV(this CameraComponent camera, InterpolationConfiguration configuration, Angle target, Action onComplete)
        {
            var from = camera.FOV;
            camera.GetAnimationController().Play(configuration, t => camera.FOV = Angle.Lerp(from, target, t), onComplete);
        }
    }
}
