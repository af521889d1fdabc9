/*
 * Configures a vignette post-process effect on the composer material supplied by
 * PostProcessComponent, in either procedural or mask mode. The stored fields (mode, intensity,
 * radius, opacity) are written together by UpdateMaterialParameters. Each setter also pushes its
 * value straight to the matching material parameter when that parameter can be found. Changing
 * Mode reloads the material, and UpdateMaskTexture loads, reuses or releases the mask texture.
 */
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;

namespace Ixtarex.Engine
{
    [Component("Graphics/Post Process/Vignette", false)]
    public class Vignette : PostProcessComponent
    {
        public enum VignetteMode
        {
            Procedural,
            Mask
        }

        VignetteMode mode = VignetteMode.Procedural;

        /// <summary>
        /// radius is what the Smoothness setter stores and what is written to the smoothness
        /// parameter.
        /// </summary>
        float intensity = 15, radius = 20;
        string maskTextureFilename;
        Texture maskTexture;
        float opacity = 1f;

        public override void Dispose()
        {
            DisposeComposerEffect(composer);
        }

        public VignetteMode Mode
        {
            set
            {
                mode = value;
                ((IRenderable)this).ReloadMaterial();
            }
        }

        bool inProceduralMode => mode == VignetteMode.Procedural;
        bool inMaskMode => mode == VignetteMode.Mask;

        /// <summary>
        /// Each parameter property looks up the composer material again on every access, so setters
        /// act on whatever material is current.
        /// </summary>
        IMaterialParameter modeParam => GetComposerMaterial(composer).GetParameter("mode");
        IMaterialParameter colorParam => GetComposerMaterial(composer).GetParameter("color");

        IMaterialParameter centerParam => GetComposerMaterial(composer).GetParameter("center");
        IMaterialParameter intensityParam => GetComposerMaterial(composer).GetParameter("intensity");
        IMaterialParameter smoothnessParam => GetComposerMaterial(composer).GetParameter("smoothness");

        IMaterialParameter maskParam => GetComposerMaterial(composer).GetParameter("maskTexture");
        IMaterialParameter opacityParam => GetComposerMaterial(composer).GetParameter("opacity");

        protected override void UpdateMaterialParameters(Material m)
        {
            if (m is null)
                return;

            // Mask mode is written as 0.0 and procedural mode as 1.0; for example, Mode = Mask
            // gives mode 0.
            m.Set("mode", mode == VignetteMode.Mask ? 0.0f : 1.0f);

            m.Set("intensity", intensity);
            m.Set("smoothness", radius);

            m.Set("opacity", opacity);
        }

        public Color32 Color
        {
            set
            {
                // Color is not kept in a field, so UpdateMaterialParameters does not reapply it,
                // and the same holds for Center.
                colorParam?.SetValue(value);
            }
        }

        // PROC_SPECIFIC
        [VisibleIf("inProceduralMode")]
        public Vector2 Center
        {
            set
            {
                centerParam?.SetValue(value);
            }
        }

        // PROC_SPECIFIC
        [VisibleIf("inProceduralMode")]
        public float Intensity
        {
            set
            {
                intensity = value;

                // The ?. operator skips the write when the parameter lookup returns null, leaving
                // only the stored field for the next UpdateMaterialParameters.
                intensityParam?.SetValue(intensity);
            }
        }

        // PROC_SPECIFIC
        [VisibleIf("inProceduralMode")]
        public float Smoothness
        {
            set
            {
                radius = value;

                smoothnessParam?.SetValue(radius);
            }
        }

        // MASK_SPECIFIC

        void UpdateMaskTexture()
        {
            // A null or empty filename releases the texture and clears the field.
            if (string.IsNullOrEmpty(maskTextureFilename))
            {
                maskTexture?.Dispose();
                maskTexture = null;
            }
            else
            {
                // An existing texture object is reused and reloaded in place rather than
                // recreated.
                maskTexture = maskTexture ?? Texture.Create();
                maskTexture.Load(maskTextureFilename, null);
            }

            // After a release the parameter receives null.
            maskParam?.SetValue(maskTexture);
        }

        [VisibleIf("inMaskMode"), FileName("Textures", "*.tga")]
        public string MaskTexture
        {
            set
            {
                maskTextureFilename = value;
                UpdateMaskTexture();
            }
        }

        [VisibleIf("inMaskMode")]
        public float Opacity
        {
            set
            {
                // Stored so UpdateMaterialParameters can write it again after a material reload.
                opacity = value;

                opacityParam?.SetValue(opacity);
            }
        }
    }
}
