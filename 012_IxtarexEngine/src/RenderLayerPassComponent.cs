/*
 * Opens and closes a graphics render pass for a single render layer. It registers with
 * GraphicsSystem on the main-thread or the non-main-thread path, depending on ThreadMode as set
 * before OnCreate. GraphicsSystem's layer callbacks drive it: OnBeginRenderLayer starts a pass
 * when its layer begins, and OnEndRenderLayer closes it. passOpen records whether a pass is open,
 * so a different layer beginning in the same context can end it first.
 */
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Graphics/Render Layer Pass", true)]
    [KeepInHeadlessMode(false)]
    public class RenderLayerPassComponent : Component, IRenderLayerable
    {
        private GraphicsSystem.ThreadMode threadMode = GraphicsSystem.ThreadMode.MainThread;
        private RenderTarget renderTarget = null;
        private int renderLayer = 0;
        private bool clearBuffers = true;
        private GraphicsSystem.RenderPassState renderPassState;
        /// <summary>
        /// True between BeginPass() and EndPass(), and read only by OnBeginRenderLayer.
        /// </summary>
        private bool passOpen = false;

        protected override void OnCreate()
        {
            if (threadMode == GraphicsSystem.ThreadMode.MainThread)
                GraphicsSystem.Register(this);
            else
                GraphicsSystem.RegisterNonMainThread(this);
        }

        protected override void OnDestroy()
        {
            GraphicsSystem.Unregister(this);
        }

        public GraphicsSystem.ThreadMode ThreadMode
        {
            set => threadMode = value;
        }

        public RenderTarget RenderTarget
        {
            set => renderTarget = value;
        }

        public int RenderLayer
        {
            set => renderLayer = value;
        }

        public bool ClearBuffers
        {
            set => clearBuffers = value;
        }

        /// <summary>
        /// Sends the state to the main-thread or non-main-thread begin call, matching the
        /// registration path chosen in OnCreate.
        /// </summary>
        protected void BeginPass(GraphicsSystem.RenderPassState state)
        {
            if (threadMode == GraphicsSystem.ThreadMode.MainThread)
                GraphicsSystem.BeginPass(state);
            else
                GraphicsSystem.BeginPassNonMainThread(state);
        }

        protected virtual void BeginPass()
        {
            // A null renderTarget gives Backbuffer = true, so the pass draws to the backbuffer.
            RenderTarget rt = renderTarget != null ? (RenderTarget)renderTarget : null;

            // The culling layer is one above the configured layer; for example, renderLayer 0
            // gives CurrentCullingRenderLayer 1. The state is kept in a field because EndPass must
            // hand the same state back, and Context stays null here.
            renderPassState = new GraphicsSystem.RenderPassState
            {
                Target = rt,
                Backbuffer = rt == null,
                Context = null,
                ClearBuffers = clearBuffers,
                CurrentCullingRenderLayer = renderLayer + 1,
            };

            BeginPass(renderPassState);
            passOpen = true;
        }

        protected virtual void EndPass()
        {
            GraphicsSystem.EndPass(renderPassState);
            passOpen = false;
        }

        internal override void OnBeginRenderLayer(RenderInfo renderInfo)
        {
            // When another layer begins in the same context (both contexts null or equal), this
            // pass, if open, is ended before any new one starts.
            if (passOpen && ((renderPassState.Context is null && renderInfo.Context is null) || renderPassState.Context == renderInfo.Context) && renderLayer != renderInfo.RenderLayer)
                EndPass();

            // A matching layer starts a new pass. For example, with renderLayer 2, a begin for
            // layer 3 in the same context only ends an open pass, while a begin for layer 2 opens
            // a pass without ending the previous one first.
            if (renderLayer == renderInfo.RenderLayer)
                BeginPass();
        }

        internal override void OnEndRenderLayer(RenderInfo renderInfo)
        {
            // EndPass is called for a matching layer even when passOpen is already false.
            if (renderLayer == renderInfo.RenderLayer)
                EndPass();
        }
    }
}
