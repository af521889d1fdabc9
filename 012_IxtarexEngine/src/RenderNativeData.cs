namespace Ixtarex.Engine
{
	/// <summary>
	/// What the renderer hands a native display object (video, graphics, bitmap, world display) to
	/// draw itself with. It is the native renderer's own: the managed side only passes it on.
	/// </summary>
	public struct RenderNativeData
	{
	}
}
