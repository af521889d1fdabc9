using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The native renderer's statistics of a frame, returned by value. No managed code reads a
	/// figure of it yet, so it declares none; the layout has to match the native struct once it
	/// does.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct FrameStats
	{
	}
}
