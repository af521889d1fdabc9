namespace Ixtarex.Engine
{
	/// <summary>
	/// The render parameters of the post-process pass being drawn: the target and the source
	/// textures that its blit reads.
	/// </summary>
	public static class RenderTempTargets
	{
		public static RenderTarget Target { get; private set; }
		public static Texture ColorTexture { get; private set; }
		public static Texture DepthTexture { get; private set; }

		public static void InitRenderParams(RenderTarget target, Texture colorTexture, Texture depthTexture = null)
		{
			Target = target;
			ColorTexture = colorTexture;
			DepthTexture = depthTexture;
		}
	}
}
