namespace Ixtarex.Engine
{
	/// <summary>
	/// The post-process chain that the graphics system hands to the native renderer; nothing on
	/// the managed side reads it yet.
	/// </summary>
	public class PostProcessManager
	{
	}
}
