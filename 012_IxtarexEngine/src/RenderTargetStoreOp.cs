namespace Ixtarex.Engine
{
	public enum RenderTargetStoreOp : sbyte
	{
		DontCare = 2,  // data will be overwritten, save bandwidth/memory
		/// <summary>
		/// Unlike RenderTargetLoadOp, zero here means Store rather than Clear.
		/// </summary>
		Store    = 0,  // store the RenderTarget content
		Resolve  = 1,  // resolve MSAA RenderTarget content to ResolveRenderTarget
		Default  = -1, // use default keyword to identify that inheritance of app's settings should be applied
	}
}
