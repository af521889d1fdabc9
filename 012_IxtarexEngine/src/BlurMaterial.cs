/*
 * Wraps a bilateral post-process material for one blur axis, and loads the horizontal or vertical
 * material file in the constructor. The material's weight, offset and UV parameter handles are
 * looked up by name and cached, and the cache is rebuilt whenever the material raises DataChanged.
 * ApplyKernelParameters writes a LinearGaussianKernel into those handles. CorrectUv binds the
 * source texture and its size ratio to the target before a pass. Dispose unhooks the event and
 * disposes the material.
 */
using Ixtarex.Util;
using System;

namespace Ixtarex.Engine
{
    public class BlurMaterial :
        IDisposable
    {
        private Material material;
        private BlurAxis axis;
        /// <summary>
        /// Cached handles, one per kernel sample. They stay null until UpdateMaterial runs, and
        /// ApplyKernelParameters returns early while they are null.
        /// </summary>
        private IMaterialParameter[]
            weightParams = null,
            offsetParams = null;
        private IMaterialParameter uvScaleParam = null, uvOffsetParam = null;
        private int lastKernelSampleCount = 0;

        public Material Material
        {
            get => material;
            private set => this.material = value;
        }

        public BlurAxis Axis
        {
            get => axis;
            private set => this.axis = value;
        }

        public void Dispose()
        {
            ReleaseMaterial();
        }

        public bool Valid => material != null && material.IsValid;

        /// <summary>
        /// Unsubscribes before disposing so a disposed material no longer calls back into this
        /// object. Nulling the field makes a second call do nothing and makes Valid false.
        /// </summary>
        private void ReleaseMaterial()
        {
            if (material != null)
            {
                material.DataChanged -= material_DataChanged;
                material.Dispose();
                material = null;
            }
        }

        /// <summary>
        /// The arrays are sized from the material's own linear kernel, so a kernel later passed to
        /// ApplyKernelParameters must have no more samples than that. Names carry the sample index,
        /// e.g. TexCoordWeightUV0, TexCoordWeightUV1, and null handles are skipped when values are
        /// set.
        /// </summary>
        private void UpdateMaterial()
        {
            weightParams = new IMaterialParameter[Material.LinearKernel.SampleCount];
            offsetParams = new IMaterialParameter[Material.LinearKernel.SampleCount];

            for (int i = 0; i < Material.LinearKernel.SampleCount; i++)
            {
                weightParams[i] = material.GetParameter("TexCoordWeightUV" + i);
                offsetParams[i] = material.GetParameter("TexCoordOffsetUV" + i);
            }
            uvScaleParam = material.GetParameter("TexCoordUVScale");
            uvOffsetParam = material.GetParameter("TexCoordUVOffset");
        }

        public BlurMaterial(BlurAxis axis)
        {
            Axis = axis;
            ReleaseMaterial();
            Material = new Material(axis == BlurAxis.Horizontal ? "PostProcess/BilateralHorizontal.mat" : "PostProcess/BilateralVertical.mat");
            Material.DataChanged += material_DataChanged;
            UpdateMaterial();
        }

        private void material_DataChanged()
        {
            UpdateMaterial();
        }

        public void ApplyKernelParameters(LinearGaussianKernel kernel)
        {
            if (weightParams == null || offsetParams == null)
            {
                return;
            }
            // With KernelSize 9, w is 4 and dw is 1/9, so the UV scale becomes 9 and the UV offset
            // 1/18, half of one tap's share.
            float
                w = kernel.KernelSize >> 1,

                dw = 1.0f / (2.0f * w + 1.0f);

            for (int i = 0; i < kernel.SampleCount; i++)
            {
                if (weightParams[i] != null)
                {
                    weightParams[i].SetValue(kernel.Weights[i]);
                }

                if (offsetParams[i] != null)
                {
                    offsetParams[i].SetValue(kernel.Offsets[i]);
                }
            }

            // Set offset and scale
            if (uvScaleParam != null)
            {
                uvScaleParam.SetValue(1.0f / dw);
            }

            if (uvOffsetParam != null)
            {
                uvOffsetParam.SetValue(0.5f * dw);
            }
        }

        public void CorrectUv(Texture source, Texture target, bool integralScale)
        {
            // Ratio of source to target size on each axis: a 1024-wide source drawn into a
            // 512-wide target gives ssx 2. Only the ratio for this material's axis is written.
            float
                ssx = source.Width / (float)target.Width,
                ssy = source.Height / (float)target.Height;

            if (Axis == BlurAxis.Horizontal)
            {
                Material.Set("TexCoordAspectScale", ssx);
            }

            if (Axis == BlurAxis.Vertical)
            {
                Material.Set("TexCoordAspectScale", ssy);
            }

            Material.Set("SourceTexture", source);
        }
    }
}
