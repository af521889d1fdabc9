namespace Ixtarex.Engine
{
	/// <summary>
	/// Backed by sbyte so Default can be -1; Clear is the zero value.
	/// </summary>
	public enum RenderTargetLoadOp : sbyte
	{
		DontCare = 2,	// data will be overwritten, save bandwidth/memory
		Load     = 1,	// load the RenderTarget content
		Clear    = 0,	// clear the RenderTarget
		Default  = -1 // use default keyword to identify that inheritance of app's settings should be applied
	}
}
