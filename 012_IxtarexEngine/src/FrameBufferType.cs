namespace Ixtarex.Engine
{
	/// <summary>
	/// The channels of a frame buffer.
	/// </summary>
	public enum FrameBufferType
	{
		RGB,
		RGBA,
		Intensive,
		IntensiveAlpha,
	}
}
