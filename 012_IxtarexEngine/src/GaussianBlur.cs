/*
 * Separable Gaussian blur run as two post-process passes, horizontal then vertical. Every
 * post-update loads the two blur materials if they are missing, rebuilds both 15-tap weight arrays
 * from the current sigmas, and uploads the weights and blend amount to each material. PostProcess
 * then blits the source colour through the material chosen by the pass index. DisposeMaterial
 * drops both materials, so the next OnPostUpdate loads them again.
 */
using Ixtarex.Util;
using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Gaussian blur
    /// code adapted from "Efficient Gaussian blur with linear sampling"
    /// </summary>
    [KeepInHeadlessMode(false)]
    [ComponentAttribute("Graphics/Post Process/Gaussian Blur")]
    public class GaussianBlur : Component, IPostProcess, IDisposable
    {
        public const int FilterKernelSize = 15;

        private float amount;
        private float sigmaHorizontal;
        private float sigmaVertical;

        private float[] blurHFilter;
        private float[] blurVFilter;

        private Material blurHMaterial;
        private Material blurVMaterial;

        public bool ForceUseTargetDepth => false;

        /// <summary>
        /// Fills a symmetric kernel around the middle index with exp(-i²/2σ²) / (2πσ), without
        /// normalizing it. For σ = 2 on 15 taps: twoSigma2 = 8 and p ≈ 12.566, giving a middle
        /// weight ≈ 0.0796 and its neighbours ≈ 0.0702.
        /// </summary>
        public static void ComputeGaussianFilter1D(float sigma, float[] outFilter)
        {
            // An odd length gives a single middle tap at index (n - 1) / 2, which is 7 for the
            // 15-tap kernel.
            if(outFilter.Length % 2 == 0)
                throw new Exception("Output filter should have odd length.");

            // Zero sigma yields an identity kernel: all zeros with a single 1 in the middle.
            if (sigma == 0.0)
            {
                for (int i = 0; i < outFilter.Length; ++i)
                    outFilter[i] = 0.0f;
                outFilter[(outFilter.Length - 1) / 2] = 1.0f;
                return;
            }

            // Precompute values
            float twoSigma2 = 2.0f * sigma * sigma;
            float p = 2.0f * Mathf.pi * sigma;

            outFilter[(outFilter.Length - 1 ) / 2] = 1.0f / p;

            // For n = 15 the loop runs i = 1 to 7, writing indices 7 - i and 7 + i together so the
            // kernel stays symmetric.
            for (int i = 1; i < (outFilter.Length + 1) / 2; ++i)
            {
                // Get unnormalized value from the step function
                float gx = Mathf.exp(-(float)(i * i) / twoSigma2) / p;
                // Write symmetrically into the buffer
                outFilter[(outFilter.Length - 1) / 2 - i] = outFilter[(outFilter.Length - 1) / 2 + i] = gx;
            }
        }

        public string RenderLayer => LayerHelpers.LayerWorldFX;

        public GaussianBlur()
        {
            amount = 1.0f;
            sigmaHorizontal = 2.0f;
            sigmaVertical = 2.0f;

            blurHFilter = new float[FilterKernelSize];
            blurVFilter = new float[FilterKernelSize];
        }

        private void UpdateFilters()
        {
            ComputeGaussianFilter1D(sigmaHorizontal, blurHFilter);
            ComputeGaussianFilter1D(sigmaVertical, blurVFilter);
        }

        public float Amount { set => amount = value; }
        public float SigmaHorizontal { set => sigmaHorizontal = value; }
        public float SigmaVertical { set => sigmaVertical = value; }

        public virtual void Dispose()
        {
            DisposeMaterial();
        }

        /// <summary>
        /// Any amount at or below epsilon, including negative amounts, switches the effect off.
        /// </summary>
        public virtual bool PostProcessEnabled => amount > Mathf.epsilon;
        public virtual int PostProcessPassCount => 2;

        /// <summary>
        /// Pass 0 uses the horizontal material and pass 1 the vertical one, matching
        /// PostProcessPassCount; any other index throws. Both materials must already be loaded by
        /// OnPostUpdate.
        /// </summary>
        public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
        {
            switch (pass)
            {
            case 0:
                RenderTempTargets.InitRenderParams(target, source.ColorTexture);
                target.BlitTexture(source.ColorTexture, blurHMaterial);
                break;
            case 1:
                RenderTempTargets.InitRenderParams(target, source.ColorTexture);
                target.BlitTexture(source.ColorTexture, blurVMaterial);
                break;
            default:
                throw new Exception("Invalid pass.");
            }
        }

        /// <summary>
        /// Both fields are set to null, so a repeated call does nothing further and the next
        /// OnPostUpdate reloads the pair.
        /// </summary>
        public void DisposeMaterial()
        {
            if (blurHMaterial != null)
                blurHMaterial.Dispose();
            blurHMaterial = null;

            if (blurVMaterial != null)
                blurVMaterial.Dispose();
            blurVMaterial = null;
        }

        public override void OnPostUpdate()
        {
            // Only the horizontal material is checked because both are created and disposed
            // together.
            if (blurHMaterial == null)
            {
                blurHMaterial = Resource.CreateMaterial("data/shaders/FXGaussianBlurH.json");
                blurVMaterial = Resource.CreateMaterial("data/shaders/FXGaussianBlurV.json");
            }

            // Filters are built from the sigmas as set. The clamp below only raises negative
            // sigmas to zero for later updates, so a zero sigma keeps the identity branch.
            UpdateFilters();
            void ClampSigma(ref float sigma)
            {
                sigma = Mathf.Max(0.0f, sigma);
            }
            ClampSigma(ref sigmaHorizontal);
            ClampSigma(ref sigmaVertical);

            // Both weight vectors and the amount are pushed again on every update, so sigma or
            // amount changes appear on the next frame.
            blurHMaterial.Set("_Weights0", new Vector4(blurHFilter));
            blurHMaterial.Set("_Weights1", new Vector4(blurHFilter, 4));
            blurHMaterial.Set("_Amount", amount);

            blurVMaterial.Set("_Weights0", new Vector4(blurVFilter));
            blurVMaterial.Set("_Weights1", new Vector4(blurVFilter, 4));
            blurVMaterial.Set("_Amount", amount);
        }
    }
}
