using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Util;

namespace Game.Components.PostProcess
{
    /// <summary>
    /// The following post-process component is meant to act as a placeholder for all the other scene post-process effects,
    /// including the <see cref="PopupBlur"/> component, before taking on its own meaning. Right now it will sole purpose
    /// is to make sure that no scene post-process is applied in parallel to the <see cref="PopupBlur"/> effect. This is
    /// needed to prevent the screenshot that is taken at the beginning of the effect to any previous post-process effect.
    /// </summary>
    [Component("Graphics/Post Process/Placeholder Post Process", false), KeepInHeadlessMode(false)]
    public class PlaceholderPostProcess : Component, IPostProcess, IDisposable, IFastAccess
    {
        private Material passThroughMaterial;
        private readonly PopupBlur popupBlur;

        public bool ForceUseTargetDepth { get; } = false;
        /// <summary>
        /// Always enabled, so this pass runs every frame on its layer.
        /// </summary>
        public bool PostProcessEnabled { get; } = true;
        public int PostProcessPassCount { get; } = 1;
        /// <summary>
        /// Shares the PostProcess render layer with PopupBlur.
        /// </summary>
        public string RenderLayer { get; } = "PostProcess";

        /// <summary>
        /// Initializes a new instance of the <see cref="PlaceholderPostProcess"/> class.
        /// </summary>
        public PlaceholderPostProcess()
        {
        }

        /// <summary>
        /// Performs component cleanup when it is unloaded.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Applies post-process effect on the target texture.
        /// </summary>
        /// <param name="source">Source texture.</param>
        /// <param name="target">Destination texture.</param>
        /// <param name="renderInfo">Render info.</param>
        /// <param name="pass">Current post process pass index, from 0 to <see cref="IPostProcess.PostProcessPassCount" /> exclusive.</param>
        public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
        {
            // Copies source to target through the pass-through material, so this component adds no
            // visual change of its own.
            source.GetState().BlitWithMaterial(target, 0, 0, passThroughMaterial, 0, false);
        }
    }
}
