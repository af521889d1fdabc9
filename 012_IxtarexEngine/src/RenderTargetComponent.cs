/*
 * Owns an offscreen RenderTarget sized by Width and Height. UdpateTarget recreates it at OnCreate
 * and on every size change. The component pushes a post-process update for the target on each
 * post-update and each editor update. It registers with GraphicsSystem from its constructor,
 * before OnCreate runs.
 */
using System.ComponentModel;

using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Graphics/Render Target", false)]
    public class RenderTargetComponent : Component
    {
        int width = -1, height = -1;

        /// <summary>
        /// Read only when UdpateTarget builds the target, so a change takes effect at the next size
        /// change or OnCreate.
        /// </summary>
        bool postProcessEnabled = false;
        string textureName;
        RenderTarget target;

        public int Width
        {
            set
            {
                width = value;
                UdpateTarget();
            }
        }

        public int Height
        {
            set
            {
                height = value;
                UdpateTarget();
            }
        }

        public bool PostProcessEnabled
        {
            set => postProcessEnabled = value;
        }

        public string OutputTextureName
        {
            set => textureName = value;
        }

        public RenderTargetComponent()
        {
            GraphicsSystem.Register(this);
        }

        protected override void OnCreate()
        {
            UdpateTarget();
        }

        public override void OnPostUpdate()
        {
            Render();
        }

        public override void OnEditorUpdate()
        {
            Render();
        }

        private void Render()
        {
            GraphicsSystem.UpdatePostProcess(target, null, RenderPostProcess.NoPasses);
        }

        private void UdpateTarget()
        {
            // The old target is disposed before the new one replaces it, so each call leaves one
            // live target.
            if (target != null)
                target.Dispose();

            TargetFormat format = TargetFormat.R8G8B8A8U;

            // The option flags are OR-ed, then narrowed to a byte. PreserveTargetCurrentAlways is
            // always set, and PostProcess only when enabled.
            byte options = (byte)((postProcessEnabled ? RenderTarget.Option.PostProcess : 0) | RenderTarget.Option.PreserveTargetCurrentAlways);

            target = new RenderTarget(width, height, 1, format, options);

            // UpdateLinks runs after each rebuild, once target holds the new object.
            UpdateLinks();
        }

        protected override void OnDestroy()
        {
            target.Dispose();
        }
    }
}
