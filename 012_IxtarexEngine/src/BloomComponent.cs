/*
 * Stores bloom settings and copies them into one Bloom instance per camera entity, keyed by the
 * entity's native handle. UpdateBloom looks up that camera's instance, or replaces it when it is
 * missing or its materials are invalid. It then pushes every stored setting into the instance
 * through FillBloom and runs its Update on the source target. The instances live in a dictionary
 * created in OnCreate and are disposed together in OnDestroy.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Util;
using Ixtarex.Aspects;
using System.ComponentModel;
using Ixtarex.Templates;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    [KeepInHeadlessMode(false)]
    [Component("Graphics/Post Process/Bloom", false)]
    public class BloomComponent : Component, IFastAccess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            // The dictionary has to exist before UpdateBloom runs; it is created here, not in the
            // constructor.
            blooms = new Dictionary<IntPtr, Bloom>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            // Disposes each camera's instance; the dictionary keeps its entries.
            foreach (var bloom in blooms.Values)
                bloom.Dispose();
        }

        /// <summary>
        /// Static, so one flag is shared by every BloomComponent and pushed into each Bloom by
        /// FillBloom.
        /// </summary>
        public static bool Enable { [MethodImpl(MethodImplOptions.NoInlining)] set { enable = value; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateBloom(RenderTarget source, RenderInfo renderInfo)
        {
            Bloom bloom = null;
            // An instance is reused only if it is found and all its materials are valid. Otherwise
            // any existing instance is disposed and a new one is stored under the same key.
            if (!(blooms.TryGetValue(renderInfo.Camera.Entity.Native, out bloom) && bloom.ValidMaterials))
            {
                if (bloom != null)
                    bloom.Dispose();
                bloom = new Bloom();
                this.blooms[renderInfo.Camera.Entity.Native] = bloom;
            }
            // All settings are copied before Update on every call. Each Bloom setter calls
            // UpdateMaterials, so one UpdateBloom triggers ten uploads of both parameter sets.
            FillBloom(bloom);
            bloom.Update(source);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FillBloom(Bloom bloom)
        {
            bloom.Intensity = intensity;
            bloom.Threshold = threshold;
            bloom.Clamp = clamp;
            bloom.Enabled = enable;
            bloom.Sigma = sigma;
            bloom.SigmaScale = sigmaScale;
            bloom.BrightPassDownscaleFactor = brightPassDownscaleFactor;
            bloom.PreScaleDown = preScaleDown;
            // Passes arrives unclamped; Bloom.Update clamps it to 1..MaxPasses.
            bloom.Passes = passes;
            bloom.Sampling = sampling;
        }

        public float Intensity { [MethodImpl(MethodImplOptions.NoInlining)] set { intensity = value; } }
        public float Threshold { [MethodImpl(MethodImplOptions.NoInlining)] set { threshold = value; } }
        public float Clamp { [MethodImpl(MethodImplOptions.NoInlining)] set { clamp = value; } }
        /// <summary>
        /// Advanced is the property named by the VisibleIf attributes on the settings below.
        /// </summary>
        [TemplateIgnore(true)]
        public bool Advanced { [MethodImpl(MethodImplOptions.NoInlining)] set { advanced = value; } }
        [VisibleIf("Advanced")]
        public int BrightPassDownscaleFactor { [MethodImpl(MethodImplOptions.NoInlining)] set { brightPassDownscaleFactor = value; } }
        [VisibleIf("Advanced")]
        public bool PreScaleDown { [MethodImpl(MethodImplOptions.NoInlining)] set { preScaleDown = value; } }
        [VisibleIf("Advanced")]
        public int Passes { [MethodImpl(MethodImplOptions.NoInlining)] set { passes = value; } }
        [VisibleIf("Advanced")]
        public float Sigma { [MethodImpl(MethodImplOptions.NoInlining)] set { sigma = value; } }
        [VisibleIf("Advanced")]
        public float SigmaScale { [MethodImpl(MethodImplOptions.NoInlining)] set { sigmaScale = value; } }
        [VisibleIf("Advanced")]
        public BloomSampling Sampling { [MethodImpl(MethodImplOptions.NoInlining)] set { sampling = value; } }

        [Browsable(true)]
        [VisibleIf("Advanced")]
        public float TailLoss { [MethodImpl(MethodImplOptions.NoInlining)] get { return tailLoss; } [MethodImpl(MethodImplOptions.NoInlining)] private set { tailLoss = value; } }

        static bool enable;
        float intensity;
        float threshold;
        float clamp;
        bool preScaleDown;
        int passes;
        bool advanced;
        int brightPassDownscaleFactor;
        float sigma;
        float sigmaScale;
        BloomSampling sampling = BloomSampling.Bilinear;
        float tailLoss;

        /// <summary>
        /// One Bloom per camera entity, keyed by Entity.Native.
        /// </summary>
        Dictionary<IntPtr, Bloom> blooms;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)] static BloomComponent() { }
        [MethodImpl(MethodImplOptions.NoInlining)] public BloomComponent() { }
    }
}
