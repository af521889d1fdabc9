
namespace Game.Components.CampaignMap
{
    /// <summary>
    /// How an animation runs: its time in seconds, its curve and its direction.
    /// </summary>
    public class InterpolationConfiguration
    {
        public float Time { get; set; }
        public AnimationCurve Curve { get; set; } = AnimationCurve.Linear;
        public AnimationDirection Direction { get; set; }
    }
}
