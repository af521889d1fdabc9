using System;
using Ixtarex.Engine;
using Game.Transitions;

namespace Game.BoardEffects
{
    /// <summary>
    /// Scales its object once, from the From to the To scale of a setting (relative to a base
    /// scale, times a strength) over the setting's duration and easing, then tells it is done.
    /// </summary>
    public class Scaler : Component
    {
        float strength = 1.0f;
        Vector3 baseScale = Vector3.One;

        public void Init(float strength, Vector3 baseScale)
        {
            this.strength = strength;
            this.baseScale = baseScale;
        }

        public void StartScaling(ScaleSettings settings, EventHandler completed)
        {
            Vector3 from = baseScale.Scaled(settings.From) * strength;
            Vector3 to = baseScale.Scaled(settings.To) * strength;
            var transitioning = new ScaleTransitioning(() => from, () => to, settings.Duration, settings.EaseBaseFunction);
            transitioning.OnCompleted += (sender, args) => completed?.Invoke(this, args);
            GameObject.AddComponent(transitioning);
        }
    }
}
