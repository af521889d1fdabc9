/*
 * A tile light-up's transition time and the fade it targets.
 */
namespace Game.BoardEffects
{
    public class TileLightUpSettings
    {
        public float TransitionTime { get; set; }
        public float TargetFade { get; set; }
    }
}
