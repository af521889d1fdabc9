using System;
using Ixtarex.Engine;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// Runs one animation of its object at a time, a step each update: a value from 0 to 1 along
    /// the curve over the configured time, then the completion. A new animation replaces the one
    /// running.
    /// </summary>
    public class CameraAnimationController : Component, IWaitable
    {
        private InterpolationConfiguration configuration;
        private Action<float> apply;
        private Action onComplete;
        private float elapsed;

        public bool IsDone => apply == null;

        public void Play(InterpolationConfiguration configuration, Action<float> apply, Action onComplete)
        {
            this.configuration = configuration;
            this.apply = apply;
            this.onComplete = onComplete;
            elapsed = 0;
        }

        public override void OnUpdate()
        {
            if (apply == null) return;
            elapsed += (float)World.ConstantDeltaTime.Seconds;
            float t = configuration.Time <= 0 ? 1 : Math.Min(1, elapsed / configuration.Time);
            apply(configuration.Curve.Evaluate(t));
            if (t < 1) return;
            var completed = onComplete;
            apply = null;
            completed?.Invoke();
        }
    }
}
