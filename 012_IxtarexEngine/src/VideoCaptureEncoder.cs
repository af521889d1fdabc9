/*
 * Encoders for video capture, with explicit values from 0 to 5.
 */
namespace Ixtarex.Engine
{
	public enum VideoCaptureEncoder
	{
		H264 = 0,
		Jpeg = 1,
		ProRes442Proxy = 2,
		ProRes442 = 3,
		ProRes442LT = 4,
		ProRes442HQ = 5,
	}
}
