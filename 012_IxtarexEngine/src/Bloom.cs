/*
 * Keeps the render targets, blur kernels and material parameters of a multi-pass bright-pass and
 * blur effect in step with a source texture and a set of tuning values. Every property setter
 * stores its value and calls UpdateMaterials, which re-uploads the bright-pass threshold and clamp
 * and the compose intensity. Update, called with the source, clamps the pass count and compares
 * the source size and the structural settings with the values it recorded on the previous call. It
 * rebuilds kernels, render targets and size parameters only when something differs. Dispose
 * releases the targets, unhooks the change handler from the materials and releases them.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Util;
using Ixtarex.Logs;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Fields prefixed "previous" hold the values seen by the last Update and are what Update
    /// compares against to decide which rebuild steps run.
    /// </summary>
    public class Bloom
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Bloom() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateMaterials()
        {
            using (Log.Group("Uploading material parameters"))
            {
                brightPassMaterial.Parameters["Threshold"].Value = new Vector4(threshold, threshold, threshold, 1);
                brightPassMaterial.Parameters["Clamp"].Value = new Vector4(clamp, clamp, clamp, 0);
                brightPassMaterial.UploadParameters();
                previewComposeMaterial.Parameters["Intensity"].Value = intensity;
                previewComposeMaterial.UploadParameters();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void material_DataChanged()
        {
            Log.Debug("Material file changed, updating materials");
            UpdateMaterials();
        }

        /// <summary>
        /// True only when all five materials report IsValid. BloomComponent disposes and replaces
        /// an instance for which this is false.
        /// </summary>
        public bool ValidMaterials { [MethodImpl(MethodImplOptions.NoInlining)] get { return brightPassMaterial.IsValid && blurHMaterial.IsValid && blurVMaterial.IsValid && downscaleMaterial.IsValid && previewComposeMaterial.IsValid; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(Texture source)
        {
            // Passes is forced into 1..MaxPasses before any comparison, so 0 becomes 1 and 9
            // becomes 5, and the value stored in previousPasses is the clamped one.
            passes = Mathf.Clamp(passes, 1, MaxPasses);
            // A size change counts only when both new dimensions are positive. A zero-sized source
            // leaves rtChange false, but its size is still recorded below, so the next positive
            // size registers as a change.
            bool rtChange = ((previousSourceWidth != source.Width) || (previousSourceHeight != source.Height)) && (source.Height > 0) && (source.Width > 0);
            // Targets also depend on preScaleDown, passes and the bright-pass factor, so a change
            // to any of these rebuilds them even when the source size is the same.
            bool updateTargets = rtChange || (previousPreScaleDown != preScaleDown) || (previousPasses != passes) || (previousBrightPassDownscaleFactor != brightPassDownscaleFactor);
            // Kernels depend on the same three settings. A null brightPassTarget also forces a
            // rebuild, so kernels are rebuilt on every call while no bright-pass target exists: on
            // the first call, with a non-positive factor, or with an empty source.
            if ((previousPasses != passes) || (previousPreScaleDown != preScaleDown) || (previousBrightPassDownscaleFactor != brightPassDownscaleFactor) || (brightPassTarget == null))
                UpdateKernels();
            if (updateTargets)
                UpdateRenderTargets(source);
            if (rtChange)
            {
                UpdateMaterials();

                if (brightPassTarget != null)
                {
                    // Width stays the full source width. Height comes from the bright-pass target
                    // height and downscaleFactor (1, or 2 with preScaleDown) through
                    // Safe.DivideSafe, with source.Height as its third argument. The downscale
                    // material gets the unscaled source size.
                    Vector2 imageSize = new Vector2(source.Width, Safe.DivideSafe(brightPassTarget.Height, downscaleFactor, source.Height));
                    brightPassMaterial.Parameters["ImageSize"].Value = imageSize;
                    downscaleMaterial.Parameters["ImageSize"].Value = new Vector2(source.Width, source.Height);
                    brightPassMaterial.UploadParameters();
                    downscaleMaterial.UploadParameters();
                }
            }

            // UV corrections are recomputed on every call, not only when the size changes. Both
            // materials are measured against the bright-pass target, without integral scaling.
            CorrectUv(brightPassMaterial, source, brightPassTarget, false);
            CorrectUv(downscaleMaterial, source, brightPassTarget, false);
            // These values are recorded last, which is what lets the next call detect changes. If
            // an earlier step throws, they keep their old values and the same rebuild is attempted
            // again.
            previousSourceWidth = source.Width;
            previousSourceHeight = source.Height;

            previousPreScaleDown = preScaleDown;
            previousBrightPassDownscaleFactor = brightPassDownscaleFactor;
            previousPasses = passes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateKernels()
        {
            // factor is the inverse of the bright-pass downscale factor, doubled when preScaleDown
            // is set, and 0 when that factor is 0. Example: factor 4 with preScaleDown gives 0.25
            // * 2 = 0.5.
            var factor = ((brightPassDownscaleFactor != 0) ? 1.0f / brightPassDownscaleFactor : 0) * (preScaleDown ? 2 : 1);
            // The scaled sigma is kept within 0.001..100, so a zero factor still gives a small
            // positive width. Example: sigma 2 with factor 0.5 gives 1.
            var sigma = Mathf.Clamp(this.sigma * factor, 0.001f, 100);
            // The per-pass growth sigmaScale applies only when factor is below 1. Otherwise each
            // later kernel only shrinks by the fixed divisor.
            var sigmaScale = (factor < 1) ? this.sigmaScale : 1;
            // One kernel per blur pass after the first: passes 5 gives 4 kernels, and passes 1
            // gives an empty array.
            int kernelCount = Mathf.Clamp(passes - 1, 0, MaxPasses);
            kernels = new LinearGaussianKernel[kernelCount];
            {
                for (int i = 0; i < kernelCount; ++i)
                {
                    // Gaussian sampling builds each kernel from the current sigma with 3 as the
                    // second argument. Any other mode uses the same fixed LinearGaussianKernel(1,
                    // 2) for every pass, and sigma has no effect.
                    kernels[i] = sampling == BloomSampling.Gaussian ? new LinearGaussianKernel(sigma, 3) : new LinearGaussianKernel(1, 2);
                    // Example: sigma 1 and sigmaScale 2, with factor below 1, give 1 for the first
                    // kernel and 2 / 1.41535234 ≈ 1.413 for the next.
                    sigma = sigma * sigmaScale / 1.41535234f;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateRenderTargets(Texture source)
        {
            // All existing targets are disposed first, so an early return below leaves none
            // behind.
            ReleaseTargets();

            // Intensity is clamped to 0..10, and clamp, sigma, threshold and sigmaScale pass
            // through Safe.ClampF with the bounds shown. This happens on every target rebuild, not
            // in the setters.
            intensity = Mathf.Clamp(intensity, 0, 10);
            clamp = Safe.ClampF(clamp, 0, 10);
            sigma = Safe.ClampF(sigma, 0, 8);
            threshold = Safe.ClampF(threshold, 0, 10);
            this.sigmaScale = Safe.ClampF(this.sigmaScale, 0, 100);
            // tailLoss = 1 - exp(-(sigma/5)^2), computed from the sigma clamped just above.
            // Example: sigma 5 gives 1 - e^-1 ≈ 0.632, and sigma 0 gives 0.
            this.tailLoss = 1 - (float)Math.Exp(-Math.Pow(this.sigma / 5, 2));
            // Update reads downscaleFactor to derive the bright-pass ImageSize height.
            downscaleFactor = (preScaleDown) ? 2 : 1;

            UpdateMaterials();

            // An empty source stops here, after the release, leaving brightPassTarget null and
            // both blur lists empty.
            if ((source.Width <= 0) || (source.Height <= 0))
                return;

            // A bright-pass factor of 0 or below creates no bright-pass target. Otherwise the
            // target keeps the full source width with a reduced height, and uses bilinear
            // filtering and clamped addressing.
            if (brightPassDownscaleFactor > 0)
            {
                int brightPassHeight = Safe.DivideSafe(source.Height, brightPassDownscaleFactor);
                brightPassTarget = new RenderTarget(source.Width, brightPassHeight, FrameBufferType.RGB);
                brightPassTarget.Texture.Filter = TextureFiltering.Bilinear;
                brightPassTarget.Texture.AddressU = TextureAddressing.Clamp;
                brightPassTarget.Texture.AddressV = TextureAddressing.Clamp;
            }

            // Blur targets are built only when preScaleDown is set. Otherwise both lists stay
            // empty after ReleaseTargets.
            if (preScaleDown)
            {
                bloomBlurTargets0.Clear();
                bloomBlurTargets1.Clear();
                int downscaledHeight = Safe.DivideSafe(source.Height, 2, 2);
                int targetHeight = downscaledHeight;
                // Width is rounded up to even so the first halving is exact: 1921 becomes 1922,
                // and the first pair is 961 wide.
                int targetWidth = source.Width + source.Width % 2;
                // Adds passes-1 targets to each list, with matching sizes at each index, bilinear
                // filtering and clamped addressing. The frame buffer type comes from
                // RenderInfo.CurrentRenderInfo.
                for (int i = 1; i < passes; ++i)
                {
                    RenderTarget t = new RenderTarget(targetWidth / 2, targetHeight / 2, RenderInfo.CurrentRenderInfo.NormalsFrameBufferType);
                    bloomBlurTargets0.Add(t);
                    bloomBlurTargets0[bloomBlurTargets0.Count - 1].Texture.Filter = TextureFiltering.Bilinear;
                    bloomBlurTargets0[bloomBlurTargets0.Count - 1].Texture.AddressU = TextureAddressing.Clamp;
                    bloomBlurTargets0[bloomBlurTargets0.Count - 1].Texture.AddressV = TextureAddressing.Clamp;

                    t = new RenderTarget(targetWidth / 2, targetHeight / 2, RenderInfo.CurrentRenderInfo.NormalsFrameBufferType);
                    bloomBlurTargets1.Add(t);
                    bloomBlurTargets1[bloomBlurTargets1.Count - 1].Texture.Filter = TextureFiltering.Bilinear;
                    bloomBlurTargets1[bloomBlurTargets1.Count - 1].Texture.AddressU = TextureAddressing.Clamp;
                    bloomBlurTargets1[bloomBlurTargets1.Count - 1].Texture.AddressV = TextureAddressing.Clamp;

                    // Height halves only from the second pass on, so the first two pairs share one
                    // height while the width halves on every pass.
                    if (i > 1)
                        targetHeight = (int)(targetHeight * 0.5f);

                    // From the second pass on, targetWidth gains one when the target just made has
                    // an odd width and the halved height is still over 1 at the next level. It is
                    // then halved with truncation. Example: 962 gives a 481-wide target, becomes
                    // 963, and halves to 481.
                    if ((i > 1) && ((targetWidth / 2) % 2 == 1) && ((targetHeight / 2) > 1))
                        ++targetWidth;
                    targetWidth = (int)(0.5f * (float)targetWidth);
                }
                // Every iteration writes the same two parameters, so the pixel size of the last
                // and smallest pair is what remains. Example: a 240x135 last target leaves (1/240,
                // 1/135).
                for (int i = 1; i < passes; ++i)
                {                    
                    var showImageSize = new Vector2(bloomBlurTargets0[i - 1].Width, bloomBlurTargets0[i - 1].Height);
                    var pixelSize = new Vector2(1.0f / showImageSize.X, 1.0f / showImageSize.Y);
                    blurHMaterial.Parameters["PixelSize"].Value = pixelSize;
                    blurVMaterial.Parameters["PixelSize"].Value = pixelSize;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CorrectUv(Material material, Texture source, Texture target, bool integralScale)
        {
            if (material.Parameters.Contains("SampleUv"))
            {
                Vector2 uv = source.ComputeShaderUv(target, integralScale);
                material.Parameters["SampleUv"].Value = new Vector4(uv.X, uv.Y, 0, 0);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseMaterials()
        {
            if (brightPassMaterial.IsValid)
            {
                brightPassMaterial.Release();
                brightPassMaterial.DataChanged -= material_DataChanged;
            }
            brightPassMaterial = Resource.CreateMaterial("Fx/BrightPass.xml", false);
            brightPassMaterial.DataChanged += material_DataChanged;

            if (downscaleMaterial.IsValid)
            {
                downscaleMaterial.Release();
                downscaleMaterial.DataChanged -= material_DataChanged;
            }
            downscaleMaterial = Resource.CreateMaterial("Fx/DownScale.xml", false);
            downscaleMaterial.DataChanged += material_DataChanged;

            if (blurHMaterial.IsValid)
            {
                blurHMaterial.Release();
                blurHMaterial.DataChanged -= material_DataChanged;
            }
            blurHMaterial = (BlurMaterial)Resource.CreateMaterial(BlurMaterial.ResourceName);
            blurHMaterial.SubstanceParameters["Direction"].Value = 0;
            blurHMaterial.DataChanged += material_DataChanged;

            if (blurVMaterial.IsValid)
            {
                blurVMaterial.Release();
                blurVMaterial.DataChanged -= material_DataChanged;
            }
            blurVMaterial = (BlurMaterial)Resource.CreateMaterial(BlurMaterial.ResourceName);
            blurVMaterial.SubstanceParameters["Direction"].Value = 1;
            blurVMaterial.DataChanged += material_DataChanged;

            if (previewComposeMaterial.IsValid)
            {
                previewComposeMaterial.Release();
                previewComposeMaterial.DataChanged -= material_DataChanged;
            }
            previewComposeMaterial = Resource.CreateMaterial("Fx/Blit.xml", false);
            previewComposeMaterial.DataChanged += material_DataChanged;

            UpdateMaterials();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseTargets()
        {
            if ((previewTarget != null) && (!previewTarget.IsDisposed))
            {
                previewTarget.Dispose();
                previewTarget = null;
            }

            if ((brightPassTarget != null) && (!brightPassTarget.IsDisposed))
            {
                brightPassTarget.Dispose();
                brightPassTarget = null;
            }

            if (bloomBlurTargets0 != null)
            {
                foreach (RenderTarget t in bloomBlurTargets0)
                    if (!t.IsDisposed)
                        t.Dispose();
                bloomBlurTargets0.Clear();
            }
            if (bloomBlurTargets1 != null)
            {
                foreach (RenderTarget t in bloomBlurTargets1)
                    if (!t.IsDisposed)
                        t.Dispose();
                bloomBlurTargets1.Clear();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Dispose()
        {
            ReleaseTargets();
            foreach (Material m in new Material[] { brightPassMaterial, downscaleMaterial, blurHMaterial, blurVMaterial, previewComposeMaterial })
            {
                m.DataChanged -= material_DataChanged;
                if (m.IsValid)
                    m.Release();
            }
        }

        /// <summary>
        /// Each setter stores the value and re-uploads material parameters at once. The values are
        /// clamped only later, when UpdateRenderTargets runs.
        /// </summary>
        public float Intensity { [MethodImpl(MethodImplOptions.NoInlining)] set { intensity = value; UpdateMaterials(); } }
        public float Threshold { [MethodImpl(MethodImplOptions.NoInlining)] set { threshold = value; UpdateMaterials(); } }
        public float Clamp { [MethodImpl(MethodImplOptions.NoInlining)] set { clamp = value; UpdateMaterials(); } }
        public bool Enabled { [MethodImpl(MethodImplOptions.NoInlining)] set { enabled = value; UpdateMaterials(); } }

        /// <summary>
        /// Set in UpdateRenderTargets; stays 0 until the first target rebuild.
        /// </summary>
        public float TailLoss { [MethodImpl(MethodImplOptions.NoInlining)] get { return tailLoss; } }

        public float Sigma { [MethodImpl(MethodImplOptions.NoInlining)] set { sigma = value; UpdateMaterials(); } }
        public float SigmaScale { [MethodImpl(MethodImplOptions.NoInlining)] set { sigmaScale = value; UpdateMaterials(); } }
        public int BrightPassDownscaleFactor { [MethodImpl(MethodImplOptions.NoInlining)] set { brightPassDownscaleFactor = value; UpdateMaterials(); } }
        public bool PreScaleDown { [MethodImpl(MethodImplOptions.NoInlining)] set { preScaleDown = value; UpdateMaterials(); } }
        public int Passes { [MethodImpl(MethodImplOptions.NoInlining)] set { passes = value; UpdateMaterials(); } }
        public BloomSampling Sampling { [MethodImpl(MethodImplOptions.NoInlining)] set { sampling = value; UpdateMaterials(); } }

        /// <summary>
        /// Upper bound for passes in Update and for the kernel count.
        /// </summary>
        public const int MaxPasses = 5;

        Texture2D previewSource;
        RenderTarget previewTarget;
        Material previewComposeMaterial;
        float intensity;
        float threshold;
        float sigmaScale;
        float clamp;
        bool enabled;
        float tailLoss;
        bool preScaleDown;
        /// <summary>
        /// A value of 0 or below means no bright-pass target is created.
        /// </summary>
        int brightPassDownscaleFactor;
        int passes;
        float sigma;
        /// <summary>
        /// Bilinear by default, which builds fixed kernels; only Gaussian uses sigma.
        /// </summary>
        BloomSampling sampling = BloomSampling.Bilinear;

        Material brightPassMaterial;
        Material downscaleMaterial;
        BlurMaterial blurHMaterial;
        BlurMaterial blurVMaterial;
        RenderTarget brightPassTarget;
        /// <summary>
        /// Index k of both lists holds a same-size pair for blur pass k+1.
        /// </summary>
        List<RenderTarget> bloomBlurTargets0 = new List<RenderTarget>();
        List<RenderTarget> bloomBlurTargets1 = new List<RenderTarget>();
        /// <summary>
        /// 1, or 2 when preScaleDown is set; assigned in UpdateRenderTargets.
        /// </summary>
        int downscaleFactor;

        LinearGaussianKernel[] kernels;
        /// <summary>
        /// All start at 0 or false, so the first Update, where passes is at least 1, always
        /// rebuilds both kernels and targets.
        /// </summary>
        int previousSourceWidth;
        int previousSourceHeight;
        int previousBrightPassDownscaleFactor;
        bool previousPreScaleDown;
        int previousPasses;
    }
}
