/*
 * Copies a ColorMixerData into a ColorMixer's tanks, mix and repainter. Init wraps the pair in a
 * short-lived initializer and runs the copy. The mix and the repainter both take MixBallColor, and
 * only the repainter receives the target count.
 */
using Ixtarex.Engine;
using Game.Utils;
using static Game.Utils.BallColorUtils;

namespace Game.Scripts.ColorMixerLevelMechanic
{
    public class ColorMixerInitializer
    {
        #region Attributes

        public ColorMixer ColorMixer { private get; set; }
        public ColorMixerData Data { private get; set; }

        #endregion

        #region Methods

        public static void Init(ColorMixer colorMixer, ColorMixerData data)
            => new ColorMixerInitializer { ColorMixer = colorMixer, Data = data }.InitColorMixerFromData();

        public void InitColorMixerFromData()
        {
            SetColorMixerPropertiesOverriden();
        }

        public void SetColorMixerPropertiesOverriden()
        {
            // A null mixer leaves everything unchanged. Data is not checked, so it must be
            // non-null whenever a mixer is given.
            if (ColorMixer != null)
            {
                ColorMixer.TankLeft.BallColor = Data.TankLeftBallColor;
                ColorMixer.TankLeft.RequiredBallCount = Data.TankLeftRequiredBallCount;

                ColorMixer.TankRight.BallColor = Data.TankRightBallColor;
                ColorMixer.TankRight.RequiredBallCount = Data.TankRightRequiredBallCount;

                ColorMixer.Mix.BallColor = Data.MixBallColor;

                // The repainter paints in the mix's colour, so it takes MixBallColor as well.
                ColorMixer.Repainter.BallColor = Data.MixBallColor;
                ColorMixer.Repainter.TargetBallCount = Data.RepaintTargetBallCount;
            }
        }

        #endregion
    }
}
