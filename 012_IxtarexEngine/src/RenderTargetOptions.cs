/*
 * Options chosen when a render target is created. Each option is its own bit, so CubeMap with
 * Mipmaps gives 8 plus 2, or 10.
 */
using System;

namespace Ixtarex.Engine
{
	///  
	///  RenderTarget creation options 
	///  
	[Flags]
	public enum RenderTargetOptions
	{
		None = 0,

		DepthTexture = (1 << 0),
		Mipmaps = (1 << 1),
		CanRead = (1 << 2),
		CubeMap = (1 << 3)
	}
}
