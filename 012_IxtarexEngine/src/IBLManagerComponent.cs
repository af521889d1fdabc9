/*
 * Manages image-based lighting probes and the resources used to blend their environment maps.
 * Probes register and unregister here. At most one global probe is admitted, it is kept enabled
 * while held, and every probe receives the manager's point of interest. The blend material and six
 * cube-face render targets are built lazily, by property setters and in OnBeforeRender. The target
 * size is clamped and rounded down to a power of two. OnCreate runs the size setter once so the
 * targets exist from the start.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Graphics/Lighting/IBL Manager", true)]
    [KeepInHeadlessMode(false)]
    public partial class IBLManagerComponent : Component, IDisposable, IFastAccess
    {
        /// <summary>
        /// A static flag shared by every manager instance; it can only be written from outside.
        /// </summary>
        private static bool s_LowEndMode = false;
        public static bool LowEndMode {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { s_LowEndMode = value; }
        }

        /// <summary>
        /// One config object for the whole process, shared by all managers.
        /// </summary>
        static readonly IEnvMapConfig s_EnvMapConfig = new EnvMapConfig();
        public static IEnvMapConfig EnvMapConfig {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return s_EnvMapConfig; }
        }

        #region General settings
        /// <summary>
        /// Pushed to the blend material's emissivityScale parameter whenever it is set.
        /// </summary>
        float emissivityScale = 1.0f;
        [Category("Generation")]
        public float EmissivityScale {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                     emissivityScale = value;
                // Creates the material if needed, so setting the scale is enough to build it.
                UpdateMaterials();
            }
        }

        enum EnvMapBlendMode
        {
            OnePassPerMipmapLevel = 0,
            TwoPassPerMipmapLevel = 1
        }

        EnvMapBlendMode envMapBlendMode = EnvMapBlendMode.TwoPassPerMipmapLevel;

        /// <summary>
        /// The requested size. UpdateTargets replaces it with the clamped power of two, and the
        /// value -1 marks the targets as released.
        /// </summary>
        int blendedEnvMapSize;

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateMaterials()
        {
            if (envMapBlendMaterial == null) {
                envMapBlendMaterial = new Material(typeof(IBLManagerComponent).Name);
            }
            envMapBlendMaterial.Set("emissivityScale", emissivityScale);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ReleaseMaterials()
        {
            if(envMapBlendMaterial != null) {
                // Disposed and nulled, so the null check in OnBeforeRender builds a fresh material
                // on the next render.
                envMapBlendMaterial.Dispose();
                envMapBlendMaterial = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateTargets()
        {
            // The size is clamped to 8..512 and then rounded down to a power of two. For 300,
            // powOfTwo doubles to 256 and stops because 512 exceeds 300, giving 256; 3 becomes 8,
            // and 1000 becomes 512.
            if (blendedEnvMapSize <= 8) blendedEnvMapSize = 8;
            if (blendedEnvMapSize >= 512) blendedEnvMapSize = 512;
            int powOfTwo = 1;
            while (blendedEnvMapSize >= 2 * powOfTwo) { powOfTwo *= 2; }
            blendedEnvMapSize = powOfTwo;

            // If any existing face already has the wanted width, the targets are kept. A face's
            // depth texture is checked when it has one, otherwise its colour texture.
            if (envMapBlendTargets != null) {
                foreach (var t in envMapBlendTargets) {
                    Texture tex = ((t.DepthTexture != null)
                                       ? t.DepthTexture
                                       : t.ColorTexture);
                    if (tex.Width == blendedEnvMapSize)
                        return;
                }

                // A size mismatch releases every face before the new set is built.
                ReleaseTargets();
            }

            envMapBlendTargets = new List<RenderTarget>();

            // One RGBA8 cube map with no depth; only the six per-face targets built from it go
            // into the list.
            var cube = new RenderTarget(blendedEnvMapSize, blendedEnvMapSize, PixelFormat.RGBA8, DepthFormat.None, RenderTargetOptions.CubeMap);

            int mipMapLevel = 0;
            // side 0..5 is cast to TextureCubeFace, giving one target per face at mip level 0.
            for (int side = 0; side < 6; ++side) {
                envMapBlendTargets.Add(new RenderTarget(cube, (TextureCubeFace)side, mipMapLevel));
            }
        }
        
         [MethodImpl(MethodImplOptions.NoInlining)]
        void ReleaseTargets()
        {
            if (envMapBlendTargets != null) {
                foreach (var t in envMapBlendTargets) {
                    t.Dispose();
                }

                // Nulled so that OnBeforeRender rebuilds the targets on the next render.
                envMapBlendTargets = null;
            }
        }
        #endregion

        #region Placement and subsampling settings
        public int BlendedEnvMapSize {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                blendedEnvMapSize = value;

                // -1 releases the targets instead of building them. OnBeforeRender rebuilds
                // whenever the list is null, so the next render calls UpdateTargets, which clamps
                // the stored -1 up to 8.
                if (value != -1)
                    UpdateTargets();
                else
                    ReleaseTargets();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void InitializeLUT()
        {
        }

        #endregion

        // Component Code
        IBLGlobalProbeComponent m_GlobalProbe;
        
        [TemplateIgnore(true)]
        IBLGlobalProbeComponent GlobalProbe {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                // The old global probe is disabled before the new one is enabled. Assigning the
                // same probe does nothing, and assigning null only disables the old one.
                if (this.m_GlobalProbe != value) {
                    if (this.m_GlobalProbe != null)
                        this.m_GlobalProbe.Enabled = false;
                    this.m_GlobalProbe = value;
                    if (this.m_GlobalProbe != null) {
                        this.m_GlobalProbe.Enabled = true;
                    }
                }
            }
        }

        GameObject gameObject;

        /// <summary>
        /// Stored for probes that register later, and pushed at once to every probe already
        /// registered.
        /// </summary>
        public GameObject POI {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                gameObject = value;
                foreach (IBLProbeComponent probe in Probes) {
                    probe.POI = value;
                }
            }
        }

        List<IBLProbeComponent> Probes = new List<IBLProbeComponent>();

        #region Lifecycle
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            InitializeLUT();

            // Runs the size setter with the stored size. A new component holds 0, which
            // UpdateTargets clamps to 8, so it builds 8×8 faces.
            BlendedEnvMapSize = blendedEnvMapSize;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose() { }

        #endregion

        #region Probes registration
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterProbe(IBLProbeComponent probe)
        {
            // A probe already listed is ignored. A second global probe is rejected with a warning
            // and not listed. The first global probe becomes GlobalProbe and is enabled.
            if (!Probes.Contains(probe)) {
                if (probe is IBLGlobalProbeComponent) {
                    if (m_GlobalProbe != null) {
                        Ixtarex.Logs.Log.Warning("There can be only at most one global IBL probe per scene. Ignoring this one.");
                        return;
                    } else {
                        GlobalProbe = probe as IBLGlobalProbeComponent;
                    }
                }
                Probes.Add(probe);
                // A new probe takes the current point of interest, because the POI setter only
                // reaches probes that are already listed.
                probe.POI = gameObject;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnregisterProbe(IBLProbeComponent probe)
        {
            if (Probes.Contains(probe)) {
                if (probe is IBLGlobalProbeComponent) {
                    // RegisterProbe admits only one global probe, so the one removed here is the
                    // one held; clearing it disables it.
                    GlobalProbe = null;
                }
                Probes.Remove(probe);
            }
        }
        #endregion
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnBeforeRender(RenderInfo renderInfo)
        {
            base.OnBeforeRender(renderInfo);
            // Checked every frame, so anything freed by ReleaseMaterials or by setting
            // BlendedEnvMapSize to -1 is rebuilt before rendering.
            if (envMapBlendMaterial == null) {
                UpdateMaterials();
            }
            if (envMapBlendTargets == null) {
                UpdateTargets();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnRender(RenderInfo renderInfo)
        {
            base.OnRender(renderInfo);
        }

        /// <summary>
        /// One candidate probe with its distance and its influence and blend weights.
        /// </summary>
        private class EnvMapBlendEntry
        {
            public IBLProbeComponent Probe;
            public float Distance;
            public float InfluenceWeight;
            public float BlendWeight;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public EnvMapBlendEntry(IBLProbeComponent probe, float distance, float influenceWeight)
            {
                Probe = probe;
                Distance = distance;
                InfluenceWeight = influenceWeight;
            }
        }

        const int K = 3; // number of probes to look for

        /// <summary>
        /// One technique name per cube face, in the order +X, −X, +Y, −Y, +Z, −Z.
        /// </summary>
        string[] techniqueNames = {
            "textureLoadPosXFace",
            "textureLoadNegXFace",
            "textureLoadPosYFace",
            "textureLoadNegYFace",
            "textureLoadPosZFace",
            "textureLoadNegZFace"
        };

        string[] envMapParamNames = { "posFaces", "negFaces" };
        string[] weightParamNames = { "wPos", "wNeg" };

        Material envMapBlendMaterial;

        Material.TechniqueModifier posFacesTechMod;
        Material.TechniqueModifier negFacesTechMod;

        List<RenderTarget> envMapBlendTargets;

        /// <summary>
        /// No token has a case, so every call leaves the component unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
            }
        }
    }
}
