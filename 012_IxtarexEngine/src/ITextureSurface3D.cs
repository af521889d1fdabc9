/*
 * A three-dimensional pixel surface with width, height, depth, row and slice strides, byte size
 * and pixel format. Pixels are set from an array or a native pointer; this interface has no method
 * to read pixels back.
 */
using System;

namespace Ixtarex.Engine
{
	public interface ITextureSurface3D
	{
		int Width { get; }
		int Height { get; }
		int Depth { get; }

		int Stride { get; }
		int SliceStride { get; }
		int SizeInBytes { get; }

		PixelFormat Format { get; }

		void SetPixels(System.Array pixels);
		void SetPixels(System.IntPtr pixels);
	}
}
