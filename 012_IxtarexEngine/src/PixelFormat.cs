namespace Ixtarex.Engine
{
	/// <summary>
	/// The pixel format of a texture.
	/// </summary>
	public enum PixelFormat
	{
		Unknown,
		RGBA8,
		RGBA16,
	}
}
