/*
 * A video event pairs an id with a double timestamp. Its extra data is a string marshaled as a
 * narrow-character string pointer.
 */
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	public struct VideoEvent
	{
		public VideoEventID uid;
		public double timestamp;
	}

	public struct VideoEventData
	{
		[MarshalAs(UnmanagedType.LPStr)]
		public string info;
	}
}
