/*
 * Declares extension methods that GameObject callers use for rendering settings, rim-light
 * textures, clickability and a timed colour flash.
 */
using Ixtarex.Engine;
using System;
using Game.Components;

namespace Game.Utils
{
    public static class GameObjectExtension
    {
        /// <summary>
        /// Shader parameter name for the rim-light texture, shared by the methods of this class.
        /// </summary>
        const string rimlightTextureParameterName = "RimTex";

        public static void SetRenderingLayer(this GameObject obj, int baseLayer = 0)
        {
        }

        public static void SetFadeToColorEnabled(this GameObject gameObject, bool enabled)
        {
        }

        public static void SetFadeToColorShaderParam(this GameObject gameObject, Color color)
        {
        }

        /// <summary>
        /// When the argument is omitted, the stencil value is 1.
        /// </summary>
        public static void UseStencilTest(this GameObject gameObject, uint stencilValue = 1)
        {
        }

        public static void ChangeRimLightTexture(this GameObject gameObject, string rimLightTexture)
        {
        }

        public static void ChangeRimLightTexture(this GameObject gameObject, string fromTexture, string toTexture)
        {
        }

        public static void CompensatePerspectiveProjection(this GameObject gameObject)
        {
        }

        public static void MakeItClickable(this GameObject gameObject)
        {
        }

        /// <summary>
        /// Callers may omit the last three arguments, which then mean no override texture, rim
        /// light off and no falloff function.
        /// </summary>
        public static void FlashEffect(this GameObject go, Time colorFadeDuration, Time colorFadeOffset, Color fromColor, Color toColor, string rimTextureOverride = "", bool enableRimLight = false, Func<float, float> falloffFunc = null)
        {
        }
    }
}
