namespace Ixtarex.Engine
{
	/// <summary>
	/// What a render pass's draw callback draws with (see IRenderPassCreator). A base class despite its
	/// name: the world renderer's pass context overrides its members.
	/// </summary>
	public abstract class IRenderPassContext
	{
		public abstract void DrawFullscreenQuad(Material postProcess);

		public abstract void DrawFullscreenTriangle(Material postProcess);

		public abstract void DrawDebug3D(CameraComponent camera, ClearBufferBit clearBufferBits = ClearBufferBit.None);
	}
}
