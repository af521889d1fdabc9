using System;

namespace Game.Components.CampaignMap
{
    /// <summary>
    /// The progress of an animation (0 to 1) for its elapsed share of time (0 to 1).
    /// </summary>
    public class AnimationCurve
    {
        public static readonly AnimationCurve Linear = new AnimationCurve(t => t);
        public static readonly AnimationCurve EaseOutQuint = new AnimationCurve(t => 1 - (float)Math.Pow(1 - t, 5));

        private readonly Func<float, float> curve;

        private AnimationCurve(Func<float, float> curve)
        {
            this.curve = curve;
        }

        public float Evaluate(float t) => curve(t);
    }
}
