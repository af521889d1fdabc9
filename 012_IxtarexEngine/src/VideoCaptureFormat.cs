/*
 * Container formats for video capture; values start at 1, so no member has the value 0.
 */
namespace Ixtarex.Engine
{
	public enum VideoCaptureFormat
	{
		Mov = 1,
		Avi = 2
	}
}
