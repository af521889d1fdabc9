/*
 * Holds the per-level settings of a colour mixer: the colour and required ball count of each tank,
 * the mix colour, and the repainter's target ball count. ColorMixerInitializer copies these into
 * the mixer's parts.
 */
namespace Game.Scripts.ColorMixerLevelMechanic
{
    using static Game.Utils.BallColorUtils;

    public class ColorMixerData
    {
        #region Attributes

        public string TemplateFileName { get; }

        public BallColor TankLeftBallColor { internal get; set; }
        public uint TankLeftRequiredBallCount { internal get; set; }

        public BallColor TankRightBallColor { internal get; set; }
        public uint TankRightRequiredBallCount { internal get; set; }

        public BallColor MixBallColor { internal get; set; }
        public uint RepaintTargetBallCount { internal get; set; }

        #endregion
    }
}
