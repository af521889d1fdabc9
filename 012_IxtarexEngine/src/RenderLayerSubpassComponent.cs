/*
 * Abstract base that begins a render pass when its configured layer begins and ends the pass when
 * that layer ends. It registers with GraphicsSystem only on the main-thread path. Unlike the full
 * layer pass, it takes the target and context from the incoming RenderInfo and splits its clear
 * bits into a color-clear flag plus a raw mask. Subclasses can override BeginPass and EndPass to
 * wrap the GraphicsSystem calls.
 */
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
    [Component("Graphics/Render Layer Subpass", true)]
    [KeepInHeadlessMode(false)]
    public abstract class RenderLayerSubpassComponent : Component, IRenderLayerable
    {
        private GraphicsSystem.RenderPassState renderPassState;
        private int renderLayer = 0;
        private ClearBufferBit clearBuffers;

        protected override void OnCreate()
        {
            GraphicsSystem.Register(this);
        }

        protected override void OnDestroy()
        {
            GraphicsSystem.Unregister(this);
        }

        public int RenderLayer
        {
            set => renderLayer = value;
        }

        public ClearBufferBit ClearBuffers
        {
            set => clearBuffers = value;
        }

        protected virtual void BeginPass(GraphicsSystem.RenderPassState state)
        {
            GraphicsSystem.BeginPass(state);
        }

        protected virtual void EndPass()
        {
            GraphicsSystem.EndPass(renderPassState);
        }

        internal override void OnBeginRenderLayer(RenderInfo renderInfo)
        {
            if (renderLayer == renderInfo.RenderLayer)
            {
                // A null target in RenderInfo sets Backbuffer to true.
                RenderTarget rt = renderInfo.Target != null ? (RenderTarget)renderInfo.Target : null;

                // ClearBuffers is true only when the Color bit is set, while ClearMask carries
                // every bit as a byte. For example, a depth-only clearBuffers gives ClearBuffers
                // false but a nonzero mask. The culling layer is renderLayer + 1.
                renderPassState = new GraphicsSystem.RenderPassState
                {
                    Target = rt,
                    Backbuffer = rt == null,
                    Context = (IContainer)renderInfo.Context,
                    ClearBuffers = (clearBuffers & ClearBufferBit.Color) != 0,
                    CurrentCullingRenderLayer = renderLayer + 1,
                    ClearMask = (byte)clearBuffers
                };

                BeginPass(renderPassState);
            }
        }

        internal override void OnEndRenderLayer(RenderInfo renderInfo)
        {
            // No open-pass flag is kept, so EndPass uses whatever state the last matching begin
            // stored.
            if (renderLayer == renderInfo.RenderLayer)
                EndPass();
        }
    }
}
