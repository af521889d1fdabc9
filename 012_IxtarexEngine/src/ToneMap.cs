/*
 * Applies a full-screen tone-mapping post process through one Material built from the tonemap
 * preset. Color correction, basic exposure and dirt lens are optional features switched on by
 * shader defines. UpdateMaterials runs at OnCreate and whenever the material raises DataChanged;
 * it builds a fresh material and reapplies every stored setting, so each setter both stores its
 * value and writes it to the live material. Setters other than SourceColorSpace write to
 * tonemapMaterial directly and expect OnCreate to have run. PostProcessPassCount reports a single
 * pass.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Scriptable]
    [Component("Graphics/Post Process/ToneMap", false)]
    [KeepInHeadlessMode(false)]
    public class ToneMap : Component, IPostProcess, IDisposable, Ixtarex.Engine.IGammaHandler, Ixtarex.Engine.IExposureHandler
    {
        ToneMapTypes toneMapType = ToneMapTypes.Filmic;
        public enum ToneMapTypes
        {
            Linear,
            Filmic,
            Reinhard,
            Hable,
            Compare
        }

        /// <summary>
        /// Always false, so this effect never asks for the target's depth.
        /// </summary>
        bool IPostProcess.ForceUseTargetDepth { get => false; }

        [Category("000.Tone Map")]
        public ToneMapTypes ToneMapType
        {
            set
            {
                // Setting the type it already has returns early, skipping the define and parameter
                // updates.
                if(value == toneMapType)
                    return;

                toneMapType = value;
                // Only Compare turns on the _COMPARE define; switching between the other four
                // types changes no material value here.
                tonemapMaterial.SetDefine("_COMPARE", toneMapType == ToneMapTypes.Compare);

                UpdateColorAdjustParameters();
            }
        }

        private bool colorCorrectEnabled = false;

        [Category("010.Color Correction")]
        public bool ColorCorrectEnabled
        {
            set
            {
                colorCorrectEnabled = value;

                tonemapMaterial.SetDefine("_COLOR_CORRECTION", value);

                UpdateColorAdjustParameters();
            }
        }

        [Category("010.Color Correction")]
        [EnabledIf("ColorCorrectEnabled")]
        public Vector3 ColorCorrectBlackPoint
        {
            set
            {
                colorCorrectBlackPoint = value;
                // The Set flags let UpdateMaterials reapply the black and white points only after
                // they have been given; until then those material values are left untouched.
                colorCorrectBlackPointSet = true;
                tonemapMaterial.Set("_BlackPoint", value);
            }
        }

        private Vector3 colorCorrectBlackPoint;
        private bool colorCorrectBlackPointSet = false;
        private Vector3 colorCorrectWhitePoint;
        private bool colorCorrectWhitePointSet = false;

        [EnabledIf("ColorCorrectEnabled")]
        [Category("010.Color Correction")]
        public Vector3 ColorCorrectWhitePoint
        {
            set
            {
                colorCorrectWhitePoint = value;
                colorCorrectWhitePointSet = true;
                tonemapMaterial.Set("_WhitePoint", value);
            }
        }

        [EnabledIf("ColorCorrectEnabled")]
        [Category("010.Color Correction")]
        public float ColorCorrectSaturation
        {
            set
            {
                colorCorrectSaturation = value;
                tonemapMaterial.Set("_Saturation", value);
            }
        }

        private static bool defaultBasicExposure;
        private static float defaultBasicExposureValue;

        internal static bool DefaultBasicExposure { set => defaultBasicExposure = value; }
        internal static float DefaultBasicExposureValue { set => defaultBasicExposureValue = value; }

        private bool basicExposureEnabled = false;
        private float basicExposureValue = 15.0f;

        [Category("020.Basic Exposure")]
        public bool BasicExposure
        {
            set
            {
                // An unchanged value returns early, so the define is not rewritten.
                if (basicExposureEnabled == value)
                    return;

                tonemapMaterial.SetDefine("_EXPOSURE", value);

                basicExposureEnabled = value;

                UpdateColorAdjustParameters();
            }
        }

        [Category("020.Basic Exposure")]
        public float BasicExposureValue
        {
            set
            {
                basicExposureValue = value;
                tonemapMaterial.Set("_Exposure", value);
            }
        }

        private float autoKeyValue = 0.18f;

        private Dictionary<IntPtr, Tuple<float, Texture>> exposureTextures = new Dictionary<IntPtr, Tuple<float, Texture>>();

        [Category("040.Dirt Lens")]
        public bool DirtLensEnable
        {
            set
            {
                dirtlensEnabled = value;

                tonemapMaterial.SetDefine("_DIRTLENS", dirtlensEnabled);

                UpdateColorAdjustParameters();

                // Enabling loads the texture from the stored path; disabling leaves any loaded
                // texture in place.
                if (dirtlensEnabled)
                    LoadDirtLensTexture();
            }
        }

        private bool dirtlensEnabled = false;
        [EnabledIf("DirtLensEnable")]
        [Category("040.Dirt Lens")]
        public float DirtLensIntensity
        {
            set => tonemapMaterial.Set("_DirtLensIntensity", value);
        }

        [EnabledIf("DirtLensEnable")]
        [FileName("Textures", "*.tga")]
        [Category("040.Dirt Lens")]
        public string DirtLensTextureFile
        {
            set
            {
                dirtLensTexturePath = value;

                // While the dirt lens is off, the path is only stored, and it is loaded when the
                // lens is enabled later.
                if (dirtlensEnabled)
                    LoadDirtLensTexture();
            }
        }

        protected string dirtLensTexturePath;
        private Texture dirtLensTexture;

        private Material tonemapMaterial;

        private ExposureComponent exposureComponent;
        private BloomComponent bloomComponent;

        float hdrWhitePoint = 8.0f;

        /// <summary>
        /// The returned layer list depends only on bloomEnabled.
        /// </summary>
        public string RenderLayer { get => bloomEnabled ? "OpaqueNotLit,0;Bloom,10" : "Opaque,5"; }
   
        private void material_DataChanged()
        {
            UpdateMaterials();
        }

        private void UpdateMaterials()
        {
            if (tonemapMaterial != null)
            {
                // The handler is removed before disposal so events from the old material no longer
                // reach material_DataChanged.
                tonemapMaterial.DataChanged -= material_DataChanged;
                (this as IRenderable).DisposeMaterial(tonemapMaterial);
            }

            tonemapMaterial = (this as IRenderable).CreateMaterial();
            tonemapMaterial.LoadPreset("tonemap");
            tonemapMaterial.DataChanged += material_DataChanged;
            tonemapMaterial.Set("_HDRWhitePoint", hdrWhitePoint);
            // Assigning through the property rather than the field reapplies the color-space
            // defines to the new material, because the setter returns early only while
            // tonemapMaterial is null.
            SourceColorSpace = sourceColorSpace;

            if (dirtLensTexture != null)
                tonemapMaterial.Set("_DirtLensTexture", dirtLensTexture);

            // Defines and values are copied from the stored fields because the new material starts
            // from the preset alone.
            tonemapMaterial.SetDefine("_DIRTLENS", dirtlensEnabled);
            tonemapMaterial.SetDefine("_COLOR_CORRECTION", colorCorrectEnabled);
            tonemapMaterial.SetDefine("_EXPOSURE", basicExposureEnabled);
            tonemapMaterial.SetDefine("_COMPARE", toneMapType == ToneMapTypes.Compare);

            tonemapMaterial.Set("_Exposure", basicExposureValue);
            tonemapMaterial.Set("_Saturation", colorCorrectSaturation);
            if (colorCorrectBlackPointSet)
                tonemapMaterial.Set("_BlackPoint", colorCorrectBlackPoint);
            if (colorCorrectWhitePointSet)
                tonemapMaterial.Set("_WhitePoint", colorCorrectWhitePoint);

            UpdateColorAdjustParameters();
        }

        public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
        {
            // By default the quad is drawn into target.
            RenderTarget olut = target;

            if (!GraphicsSystem.IsBackbuffer(target))
            {
                TargetFormat tf = target.GetFormat();
                // A non-backbuffer target in R11FG11FB10F or RGBA16F format makes the quad render
                // with a null target instead. For example, an RGBA16F offscreen target gives olut
                // null, while the backbuffer always keeps target.
                if (tf == TargetFormat.R11FG11FB10F || tf == TargetFormat.RGBA16F)
                    olut = null;
            }

            tonemapMaterial.RenderFullScreenQuad(olut);
        }

        public ExposureComponent ExposureComponent { get => exposureComponent; }
        public BloomComponent BloomComponent { get => bloomComponent; }

        float colorCorrectSaturation = 1.0f;

        void UpdateColorAdjustParameters()
        {
            // The horizontal offset is one backbuffer pixel in normalized width: 1920 gives
            // 1/1920, about 0.00052. A width of 0 yields infinity from the float division rather
            // than throwing.
            int width = GraphicsSystem.BackScreenWidth;
            float uOffsetWidth = 1f / width;

            Vector2 uChannelOffset = new Vector2(uOffsetWidth, 0);

            tonemapMaterial.Set("_uChannelOffset", uChannelOffset);
            tonemapMaterial.Set("_ChannelScale", Vector2.One);
        }

        public virtual bool PostProcessEnabled { get => enabled; }

        public virtual int PostProcessPassCount { get => 1; }

        /// <summary>
        /// Releases the material and any loaded dirt lens texture; Dispose does the same.
        /// </summary>
        public virtual void DisposeMaterials()
        {
            (this as IRenderable).DisposeMaterial(tonemapMaterial);
            if (dirtLensTexture != null)
                dirtLensTexture.Dispose();
        }

        private void LoadDirtLensTexture()
        {
            // Nothing loads while the lens is disabled or the path is null or empty.
            if (!dirtlensEnabled)
                return;

            if (string.IsNullOrEmpty(dirtLensTexturePath))
                return;

            // The previous texture is disposed before the new one replaces it.
            if (dirtLensTexture != null)
                dirtLensTexture.Dispose();

            dirtLensTexture = Texture.Create(dirtLensTexturePath, null);

            // The texture is bound only when the material exists; otherwise UpdateMaterials binds
            // it when it builds the material.
            if (dirtLensTexture != null)
                if (tonemapMaterial != null)
                    tonemapMaterial.Set("_DirtLensTexture", dirtLensTexture);
        }

        protected override void OnCreate()
        {
            // Bloom and exposure components are looked up once here, on the same GameObject.
            bloomComponent = GameObject.GetComponent<BloomComponent>();
            exposureComponent = GameObject.GetComponent<ExposureComponent>();

            UpdateMaterials();
        }

        public virtual void Dispose()
        {
            (this as IRenderable).DisposeMaterial(tonemapMaterial);
            if (dirtLensTexture != null)
                dirtLensTexture.Dispose();
        }

        [Ixtarex.Templates.TemplateIgnore(true)]
        [Browsable(false)]
        public float WhitePoint
        {
            set
            {
                // Stored so UpdateMaterials can reapply it to a rebuilt material.
                hdrWhitePoint = value;
                tonemapMaterial.Set("_HDRWhitePoint", hdrWhitePoint);
            }
        }

        SourceColorSpace sourceColorSpace;
        public SourceColorSpace SourceColorSpace
        {
            set
            {
                // The value is stored first so UpdateMaterials can reapply it even when no
                // material exists yet.
                sourceColorSpace = value;
                if (tonemapMaterial == null)
                    return;
                // LinearSpace turns on COLORSPACE_GAMMA and GammaSpace turns on COLORSPACE_LINEAR.
                // Any other value throws after it has been stored.
                if (sourceColorSpace == SourceColorSpace.LinearSpace)
                {
                    tonemapMaterial.SetDefine("COLORSPACE_LINEAR", false);
                    tonemapMaterial.SetDefine("COLORSPACE_GAMMA", true);
                }
                else if (sourceColorSpace == SourceColorSpace.GammaSpace)
                {
                    tonemapMaterial.SetDefine("COLORSPACE_LINEAR", true);
                    tonemapMaterial.SetDefine("COLORSPACE_GAMMA", false);
                }
                else
                {
                    throw new Exception("Something wrong with color space. Unknown color space, output will be wrong");
                }
            }
        }
    }
}
