/*
 * Meters scene luminance from a render target through a chain of shader passes. Update first
 * applies pending setting changes by releasing every target and returning. On later calls it
 * lazily loads materials and targets, resamples the source into a temporary intensity target, and
 * renders a 64-bin histogram. When readback is allowed, it averages that histogram on the CPU into
 * overall, dark and light luminance values. SkipFrame limits the work to every fourth call.
 */
using System;
using System.Linq;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine {
    public class Exposure : IDisposable
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Exposure(bool canRead)
        {
            // canRead decides whether the histogram is read back and whether CurrentTexture is
            // available. It also sets x of HistogramBound to 0 when readable and 1 otherwise.
            this.canRead = canRead;
            Init();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Init()
        {
            // Loaded once per instance and passed to the histogram material on each update;
            // ReleaseResources does not dispose it.
            vanDerCorputTexture = Texture.Create2DFromFile("Textures/VanDerCorput.tga", ResourceCreationFlags.PersistWhenInvalidated);
        }

        /// <summary>
        /// Half-lives are stored in seconds. Like every setter here, they mark the resources dirty.
        /// </summary>
        public Ixtarex.Engine.Time LightenHalfLife { [MethodImpl(MethodImplOptions.NoInlining)] set { lightenHalfLifeSeconds = (float)value.TotalSeconds; dirty = true; } }
        public Ixtarex.Engine.Time DarkenHalfLife { [MethodImpl(MethodImplOptions.NoInlining)] set { darkenHalfLifeSeconds = (float)value.TotalSeconds; dirty = true; } }
        /// <summary>
        /// MinExposure and HistogramMinValue write the same field, as do MaxExposure and
        /// HistogramMaxValue.
        /// </summary>
        public float MinExposure { [MethodImpl(MethodImplOptions.NoInlining)] set { bep = value; dirty = true; } }
        public float MaxExposure { [MethodImpl(MethodImplOptions.NoInlining)] set { beq = value; dirty = true; } }
        public float DarkIgnore { [MethodImpl(MethodImplOptions.NoInlining)] set { darkIgnore = value; dirty = true; } }
        public float LightIgnore { [MethodImpl(MethodImplOptions.NoInlining)] set { lightIgnore = value; dirty = true; } }

        /// <summary>
        /// Only a changed value marks the resources dirty, so assigning the same bound every frame
        /// does not force a rebuild.
        /// </summary>
        public float HistogramMinValue { [MethodImpl(MethodImplOptions.NoInlining)] set { if (value != bep) { bep = value; dirty = true; } } }
        public float HistogramMaxValue { [MethodImpl(MethodImplOptions.NoInlining)] set { if (value != beq) { beq = value; dirty = true; } } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(RenderTarget source, Ixtarex.Engine.Time time)
        {
            // A pending change costs one frame: resources are released and this call returns
            // without metering, and the next call recreates the targets.
            if (dirty)
            {
                ReleaseResources();
                dirty = false;
                reset = true;
                return;
            }

            // With SkipFrame on, only every fourth call proceeds: the counter reaches 1, 2 and 3
            // and returns, and at 4 it is reset to 0 and the call continues.
            if (SkipFrame)
            {
                frameCount++;
                if (frameCount != 4)
                    return;
                frameCount = 0;
            }

            // Materials are created on first use and kept across releases; only the targets are
            // recreated after a dirty reset.
            if (sampleMaterial == null)
            {
                sampleMaterial = Resource.CreateMaterial(@"Fx/Exposure/Sample.xml");
            }

            if (this.histogramMaterial == null)
            {
                histogramMaterial = Resource.CreateMaterial(@"Fx/Exposure/Histogram.xml");
            }

            if (this.luminanceMaterial == null)
            {
                this.luminanceMaterial = Resource.CreateMaterial(@"Fx/Exposure/Luminance.xml");
            }

            if (this.mixMaterial == null)
            {
                this.mixMaterial = Resource.CreateMaterial(@"Fx/Exposure/Mix.xml");
            }

            if (this.resetMaterial == null)
            {
                this.resetMaterial = Resource.CreateMaterial(@"Fx/Exposure/Reset.xml");
            }

            // Target sizes: histogram and luminance are binCount x 1 (64), samples are 1024 x 1,
            // and the two exposure targets are 1 x 1.
            if (histogramTarget == null)
            {
                histogramTarget = new RenderTarget(binCount, 1, true, FrameBufferType.IntensiveAlpha);
                histogramTarget.Texture.Filter = TextureFiltering.Point;
            }

            if (sampleTarget == null)
            {
                sampleTarget = new RenderTarget(samplesCount, 1, true, FrameBufferType.RGBA);
                sampleTarget.Texture.Filter = TextureFiltering.Point;
            }

            if (luminanceTarget == null)
            {
                luminanceTarget = new RenderTarget(binCount, 1, true, FrameBufferType.Intensive);
                luminanceTarget.Texture.Filter = TextureFiltering.Point;
            }

            if (exposureTarget == null)
            {
                exposureTarget = new RenderTarget(1, 1, FrameBufferType.RGB);
            }

            if (lastExposureTarget == null)
            {
                lastExposureTarget = new RenderTarget(1, 1, FrameBufferType.RGB);
            }


            RenderTarget tempTarget = null;
            RenderTarget tempTarget2 = null;

            // Temporary targets are allocated on each call and disposed on both the success and
            // the exception paths; the exception is rethrown.
            try
            {
                // resample 
                tempTarget = new RenderTarget(source.Width, source.Height, true, FrameBufferType.Intensive);
                sampleMaterial.Parameters["Source"].Value = source;
                RenderingContext.BlitFullscreen(tempTarget, sampleMaterial);

                // create the histogram
                tempTarget2 = new RenderTarget(binCount, 1, FrameBufferType.RGBA);
                // y of HistogramBound is float.MaxValue; x depends on canRead.
                histogramMaterial.Parameters["HistogramBound"].Value = new Vector4(canRead ? 0 : 1, float.MaxValue, 0, 0);
                histogramMaterial.Parameters["HistogramTexture"].Value = tempTarget;
                histogramMaterial.Parameters["VanDerCorputTexture"].Value = vanDerCorputTexture;

                // histogramTarget persists between calls and is read back right after this blit.
                RenderingContext.BlitFullscreen(histogramTarget, histogramMaterial);
                // Must follow the histogram blit because it reads histogramTarget.
                UpdateLuminanceValues();

                tempTarget.Dispose();
                tempTarget = null;
                tempTarget2.Dispose();
                tempTarget2 = null;
            }
            catch (Exception)
            {
                if (tempTarget != null)
                {
                    tempTarget.Dispose();
                    tempTarget = null;
                }
                if (tempTarget2 != null)
                {
                    tempTarget2.Dispose();
                    tempTarget2 = null;
                }
                throw;
            }
        }

        /// <summary>
        /// Null unless readback is allowed and the exposure target exists.
        /// </summary>
        public Texture CurrentTexture { [MethodImpl(MethodImplOptions.NoInlining)] get { return (canRead && exposureTarget!=null) ? exposureTarget.Texture : null; } }

        public float MeteredLuminance { [MethodImpl(MethodImplOptions.NoInlining)] get { return meteredValue; } }
        public float MeteredDark { [MethodImpl(MethodImplOptions.NoInlining)] get { return meteredDark; } }
        public float MeteredLight { [MethodImpl(MethodImplOptions.NoInlining)] get { return meteredLight; } }
        public float AppliedLumiance { [MethodImpl(MethodImplOptions.NoInlining)] get { return currentValue; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateLuminanceValues()
        {
            if (this.canRead)
            {
                // beware histogram must have NearestNeighbor interpolation
                float[] histogram = histogramTarget.ToIntensiveArray();

                //  implementation mean
                float luminance = 0;
                // luminancePon, DarkenssPon and LightPon accumulate the weights that divide the
                // matching sums.
                float luminancePon = 0;
                float Darkness = 0;
                float DarkenssPon = 0;
                float Light = 0;
                float LightPon = 0;
                for (int i = 0; i < binCount; i++)
                {
                    // Example: bins 0 and 1 holding 1 and 3 give 1*(1/64) + 3*(2/64) = 7/64 with
                    // weight 4, a mean of 7/256 ≈ 0.027.
                    luminance += (histogram[i]) * ((i + 1) / 64f);
                    luminancePon += histogram[i];

                    // For the dark mean, each bin loses darkIgnore/64 and is clamped to 0..1, so bins
                    // holding no more than that drop out. With darkIgnore 32 a bin needs over 0.5 to
                    // count. Empty bins add nothing to the sum.
                    Darkness += !Equals(histogram[i], 0f) ? System.Math.Min(System.Math.Max((histogram[i] - this.darkIgnore/64f), 0),1) * ((i + 1) / 64f) : 0;
                    DarkenssPon +=  System.Math.Min(System.Math.Max((histogram[i] - this.darkIgnore/64f), 0),1);

                    // The light mean weights each bin by 1 minus its clamped excess over lightIgnore/64,
                    // so bins well above that limit count least.
                    Light += (1-System.Math.Max(System.Math.Min((histogram[i]) - (this.lightIgnore/64f), 1), 0)) * ((i + 1) / 64f);
                    // Example with lightIgnore 32: a bin at 0.25 gets weight 1, one at 0.75 gets
                    // 0.75, and one at 1.5 or more gets 0. Empty bins count with full weight here,
                    // unlike in the dark mean.
                    LightPon += (1 - System.Math.Max(System.Math.Min((histogram[i]) - (this.lightIgnore/64f), 1), 0)) ;
                }
                // A zero or negative weight total is replaced by 1 to avoid dividing by zero, so
                // an empty histogram meters 0 for the overall and dark values.
                if ((luminancePon <= 0))
                    luminancePon = 1f;
                if ((DarkenssPon <= 0))
                    DarkenssPon = 1f;
                if ((LightPon <= 0))
                    LightPon = 1f;

                meteredValue = luminance / luminancePon;
                meteredDark = Darkness / DarkenssPon;
                meteredLight = Light/ LightPon;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseResources()
        {
            if (this.sampleTarget != null)
            {
                this.sampleTarget.Dispose();
                this.sampleTarget = null;
            }

            if (this.histogramTarget != null)
            {
                this.histogramTarget.Dispose();
                this.histogramTarget = null;
            }

            if (this.luminanceTarget != null)
            {
                this.luminanceTarget.Dispose();
                this.luminanceTarget = null;
            }

            if (this.lastExposureTarget != null)
            {
                this.lastExposureTarget.Dispose();
                this.lastExposureTarget = null;
            }

            if (this.exposureTarget != null)
            {
                this.exposureTarget.Dispose();
                this.exposureTarget = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            ReleaseResources();
        }

        /// <summary>
        /// samplesCount is the width of sampleTarget. binCount is the histogram width and the loop
        /// bound; the divisor 64 in UpdateLuminanceValues equals it, so the top bin maps to 1.
        /// </summary>
        const int samplesCount = 1024;
        const int binCount = 64;
        float bep;
        float beq;
        /// <summary>
        /// Divided by 64 before it is compared with a bin value, so 32 stands for 0.5.
        /// </summary>
        float darkIgnore;
        float lightIgnore;
        float lightenHalfLifeSeconds;
        float darkenHalfLifeSeconds;


        bool canRead = false;

        float meteredValue;
        float meteredDark;
        float meteredLight;


        float currentValue;

        bool dirty = false;

        bool reset = false;


        int frameCount;

        /// <summary>
        /// Static, so one switch throttles every Exposure instance while each keeps its own
        /// frameCount.
        /// </summary>
        public static bool SkipFrame = false;

        RenderTarget histogramTarget;
        RenderTarget sampleTarget;
        RenderTarget luminanceTarget;
        RenderTarget lastExposureTarget;
        RenderTarget exposureTarget;
        Texture vanDerCorputTexture;
        Material sampleMaterial;
        Material histogramMaterial;
        Material luminanceMaterial;
        Material mixMaterial;
        Material resetMaterial;
    }
}
