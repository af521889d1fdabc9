using Ixtarex.Aspects;
using Ixtarex.Util;
using System;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Base for effects that draw one full-screen material pass. Subclasses pass the material file
    /// and fill parameters in UpdateMaterialParameters.
    /// </summary>
    [KeepInHeadlessMode(false)]
    public class PostProcessComponent : Component, IPostProcess, IDisposable, IFastAccess, IRenderable
    {
        private string renderLayer;
        private bool useDepth;

        private string materialFileName;
        protected Material material;

        bool IPostProcess.ForceUseTargetDepth => useDepth;

        /// <summary>
        /// The material the pass draws with, once loaded; null with no material file.
        /// </summary>
        public Material Material => material;

        /// <summary>
        /// Whether the component runs: created, enabled, on an active object.
        /// </summary>
        protected bool internalActive => Active;

        /// <summary>
        /// No material file: the pass copies the source as it is.
        /// </summary>
        protected PostProcessComponent() : this(null)
        {
        }

        protected PostProcessComponent(string materialFileName, bool useDepth = false)
        {
            this.materialFileName = materialFileName;
            this.useDepth = useDepth;
        }

        private void material_DataChanged()
        {
            UpdateMaterialParameters(material);
        }

        /// <summary>
        /// Detaches from the old material before switching. Parameters are applied now and again on
        /// every data change.
        /// </summary>
        protected virtual void UpdateMaterial()
        {
            if (material != null)
            {
                material.DataChanged -= material_DataChanged;
            }
            material = new Material(materialFileName);
            material.DataChanged += material_DataChanged;
            UpdateMaterialParameters(material);
        }

        public virtual void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
        {
            // The depth texture is passed even when useDepth is false.
            RenderTempTargets.InitRenderParams(target, source.ColorTexture, source.DepthTexture);

            target.BlitTexture(source.ColorTexture, material);
        }

        public virtual bool PostProcessEnabled => true;
        public string RenderLayer { get => renderLayer; set => renderLayer = value; }
        public virtual int PostProcessPassCount => 1;

        /// <summary>
        /// Hook for subclasses; the default sets nothing.
        /// </summary>
        protected virtual void UpdateMaterialParameters(Material material)
        {
        }

        /// <summary>
        /// Base of the fast-access chain: subclasses hand tokens they have no case for to this.
        /// </summary>
        public virtual void SetFastValue(int token, int level, object value)
        {
            this.FastSetFallback(token, level, value);
        }

        public virtual void Dispose()
        {
            DisposeMaterial();
        }

        protected virtual void DisposeMaterial()
        {
            if (material != null)
                material.Dispose();
            material = null;
        }

        void IRenderable.ReloadMaterial()
        {
            UpdateMaterial();
        }

        /// <summary>
        /// The effect that composes the pass: the pass's material.
        /// </summary>
        protected Material composer => material;

        protected static Material GetComposerMaterial(Material composer)
        {
            return composer;
        }

        protected void DisposeComposerEffect(Material composer)
        {
            DisposeMaterial();
        }
    }
}
