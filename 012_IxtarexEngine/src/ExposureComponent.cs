/*
 * Adapts one exposure state per render target and publishes the main target's result as the global
 * exposure value. Setters only write fields. OnCreate fills defaults, reads an optional
 * -force_exposure mode for the ToneMap and builds a 1x1 black texture. UpdateExposure finds or
 * makes the target's Exposure and either lets the ToneMap adapt it from the source image or sets
 * its log key directly, depending on mode. OnRender turns the main target's key into
 * LightIntensity.ExposureValue. The dictionary, tone map and texture exist only after a
 * non-headless OnCreate, so UpdateExposure, OnRender and AutoExposureUpdateEnabled need one to
 * have run first.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ixtarex.Engine
{
    [ComponentAttribute("Graphics/Post Process/Exposure")]
    public class ExposureComponent : Component, IExposureCompensated
    {
        /// <summary>
        /// Each property is write-only and only assigns its field; the Time setters store the Time
        /// through its conversion to float.
        /// </summary>
        [Category("012.Decay")]
        public Time LightenHalfLife { set => lightenHalfLife = value; }
        [Category("012.Decay")]
        public Time DarkenHalfLife { set => darkenHalfLife = value; }

        [Category("011.Clamping")]
        public float MinExposure { set => minExposure = value; }
        [Category("011.Clamping")]
        public float MaxExposure { set => maxExposure = value; }

        [Category("010.Histogram")]
        [Range(0.0f, 1.0f)]
        public float DarkIgnore { set => darkIgnore = value; }
        [Category("010.Histogram")]
        [Range(0.0f, 1.0f)]
        public float LightIgnore { set => lightIgnore = value; }
        [Category("010.Histogram")]
        public float HistogramMinValue { set => histogramMinValue = value; }
        [Category("010.Histogram")]
        public float HistogramMaxValue { set => histogramMaxValue = value; }

        [Category("009.General")]
        [TemplateIgnore]
        public ExposureModes ExposureMode { set => exposureMode = value; }
        [Category("009.General")]
        [TemplateIgnore]
        [EnabledIf("AutoExposureEnabled")]
        public float ExposureCompensation { set => exposureCompensation = value; }
        [Category("009.General")]
        [TemplateIgnore]
        [EnabledIf("AutoExposureDisabled")]
        public float AbsoluteExposureIso100 { set => absoluteExposureIso = value; }

        private float lightenHalfLife;
        private float darkenHalfLife;

        private float minExposure;
        private float maxExposure;

        private float histogramMinValue;
        private float histogramMaxValue;
        private float darkIgnore;
        private float lightIgnore;

        private ExposureModes exposureMode;
        private float exposureCompensation;
        private float absoluteExposureIso;

        private Texture blackTexture;
        /// <summary>
        /// Holds one Exposure per render target, keyed by the target's native handle. Entries are
        /// added on first use in UpdateExposure or OnRender and removed only by the Clear in
        /// OnDestroy.
        /// </summary>
        private Dictionary<IntPtr, Exposure> exposures;
        private ToneMap toneMap;

        protected override void OnCreate()
        {
            base.OnCreate();

            if (!BaseApplication.IsHeadlessMode)
            {
                ExposureModes? fallbackMode = null;
                string[] commands = Environment.GetCommandLineArgs();
                // Every argument is scanned, so the last valid -force_exposure wins. A name
                // TryParse rejects, or the flag as the final argument, leaves the fallback
                // unchanged. For example, "-force_exposure AutomaticHistogram" hands that mode to
                // the ToneMap.
                for (int i = 0; i < commands.Length; ++i)
                {
                    var cmd = commands[i];
                    if (cmd == "-force_exposure"
                        && i + 1 < commands.Length
                        && Enum.TryParse(commands[i + 1], out ExposureModes mode))
                    {
                        fallbackMode = mode;
                    }
                }

                exposures = new Dictionary<IntPtr, Exposure>();
                toneMap = new ToneMap(fallbackMode);
                // These defaults replace any value assigned before OnCreate. The mode starts as
                // Manual, so no histogram matching runs until the mode is changed.
                exposureMode = ExposureModes.Manual;
                exposureCompensation = 0.0f;
                absoluteExposureIso = 100.0f;
                lightenHalfLife = Time.FromSeconds(5.0f);
                darkenHalfLife = Time.FromSeconds(1.0f);
                minExposure = 9.5704813f;
                maxExposure = 13.9112959f;
                histogramMinValue = 1.0f;
                histogramMaxValue = 100.0f;
                darkIgnore = 0.01f;
                lightIgnore = 0.01f;

                // The 1x1 black texture is the target of the fast-forward blit in UpdateExposure,
                // which a command-line local mode override also takes.
                blackTexture = new Texture(1, 1, TextureUsages.None, new ColorFormat(ColorFormats.A8R8G8B8, false));
                blackTexture.SetPixel(0, 0, Color.Black);
            }
        }

        protected override void OnDestroy()
        {
            if (!BaseApplication.IsHeadlessMode)
            {
                // This is guarded like OnCreate because in headless mode the dictionary and tone
                // map were never created.
                exposures.Clear();

                blackTexture?.Dispose();
                blackTexture = null;

                toneMap?.Dispose();
                toneMap = null;
            }

            base.OnDestroy();
        }

        private bool AutoExposureDisabled => !AutoExposureEnabled;
        public bool AutoExposureEnabled => exposureMode != ExposureModes.Manual;

        public bool AutoExposureUpdateEnabled => toneMap.AutoExposureUpdateEnabled;

        public ToneMap ToneMap => toneMap;

        public void UpdateExposure(RenderTarget source, RenderInfo renderInfo)
        {
            Exposure targetExposure;
            if (!exposures.TryGetValue(renderInfo.Target.Handle, out targetExposure))
            {
                targetExposure = new Exposure();
                exposures.Add(renderInfo.Target.Handle, targetExposure);
            }

            // The Exposure is left untouched when all of these hold: the frame is in fast-forward,
            // the ToneMap is not in test mode, and either a command-line override exists or auto
            // update is off. In that case the frame's colour is only blitted into the black
            // texture, so the key stays where it was.
            if (renderInfo.InFastForward
                && !toneMap.TestMode
                && (toneMap.LocalModeOverrideFromCommandLine || !toneMap.AutoExposureUpdateEnabled))
            {
                RenderTarget.Blit(source.ColorTexture, blackTexture);
            }
            else
            {
                // Converts the global compensation in stops to a linear factor: 0 gives 1, 1 gives
                // 2 and -1 gives 0.5.
                float multiplier = Mathf.Pow(2.0f, LightIntensity.ExposureCompensation.Internal);
                switch (exposureMode)
                {
                    case ExposureModes.AutomaticHistogram:
                        // Histogram mode also passes the dark and light ignore fractions and the
                        // histogram value range; middle-gray mode uses the overload without them.
                        toneMap.AutoLuminanceMatch(source, renderInfo,
                            darkIgnore, lightIgnore, histogramMinValue, histogramMaxValue,
                            targetExposure, lightenHalfLife, darkenHalfLife, minExposure, maxExposure, multiplier);
                        break;
                    case ExposureModes.AutomaticMiddleGray:
                        toneMap.AutoLuminanceMatch(source, renderInfo,
                            targetExposure, lightenHalfLife, darkenHalfLife, minExposure, maxExposure, multiplier);
                        break;
                    case ExposureModes.Manual:
                        // Manual mode sets the key directly from the compensation's log key plus
                        // absoluteExposureIso / 100. That term adds 1.0 at the default 100 and 2.0
                        // at 200.
                        targetExposure.SetLogKey(toneMap.GetLogKeyFromExposureValue(exposureCompensation)
                            + absoluteExposureIso / 100.0f, multiplier, renderInfo.DeltaTime);
                        break;
                }
            }
        }

        public override void OnRender(RenderInfo renderInfo)
        {
            // Only the main render target publishes. Other targets keep their own Exposure but
            // never write the global value.
            if (renderInfo.Target.Handle == BaseApplication.MainRenderTarget.Handle)
            {
                Exposure exposure;
                if (!exposures.TryGetValue(renderInfo.Target.Handle, out exposure))
                {
                    exposure = new Exposure();
                    exposures.Add(renderInfo.Target.Handle, exposure);
                }

                // Scaling by 100 / absoluteExposureIso before Log2 shifts the result in stops. At
                // 200 the exposure is halved, so the published value drops by 1.
                LightIntensity.ExposureValue.Internal = Mathf.Log2(toneMap.GetExposureFromLogKey(exposure.LogKey) * 100.0f / absoluteExposureIso);
                // The key is kept between frames so adaptation and fast-forward continue from it.
            }
        }
    }
}
