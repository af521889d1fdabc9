/*
 * A two-dimensional pixel surface with width, height, row stride, byte size and pixel format.
 * Pixels are copied in from an array or a native pointer, and read out into an array.
 */
namespace Ixtarex.Engine
{
	public interface ITextureSurface
	{
		int Width { get; }
		int Height { get; }
		int Stride { get; }
		int SizeInBytes { get; }
		PixelFormat Format { get; }

		void SetPixels(System.Array pixels);
		void SetPixels(System.IntPtr pixels);
		void GetPixels(System.Array pixels);
	}
}
