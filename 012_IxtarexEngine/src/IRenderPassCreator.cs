using System;

namespace Ixtarex.Engine
{
	/// Provides callback creating new render passes on graphics
	public interface IRenderPassCreator
	{
		/// Virtual method to perform creation of a new render pass.
		/// Target render target
		/// Draw callback
		void RenderPass(RenderTarget target, Action<IRenderPassContext> drawFunc, ClearBufferBit clearBufferBits = ClearBufferBit.All, GraphicsSystem.ThreadMode threadMode = GraphicsSystem.ThreadMode.Immediate);

		/// Virtual method to move to next subpass.
		/// Draw callback
		void RenderSubpass(Action<IRenderPassContext> drawFunc);

		/// Depth texture of the current pass
		Texture SceneDepthTexture { get; }
	}
}
