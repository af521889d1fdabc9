using System;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The point the scene's camera looks at, which it can move to over time; null until set.
    /// </summary>
    public class SceneCamera : Component
    {
        public Vector3? LookAt { get; set; }

        public CameraAnimationController GetAnimationController() => CameraAnimation.ControllerOf(GameObject);

        /// <summary>
        /// Moves LookAt to target as the configuration says, then calls onComplete.
        /// </summary>
        public void InterpolateTo(InterpolationConfiguration configuration, Vector3 target, Action onComplete)
        {
            var from = LookAt ?? target;
            GetAnimationController().Play(configuration, t => LookAt = Vector3.Lerp(from, target, t), onComplete);
        }
    }
}
