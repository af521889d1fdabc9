using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// The native render proxy that the display list draws through: display data is gathered
	/// between BeginDisplayData and EndDisplayData, and the screen scale turns stage units into
	/// pixels.
	/// </summary>
	internal static class RenderProxyIface
	{
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void RenderProxyIface_BeginDisplayData();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void RenderProxyIface_EndDisplayData();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float RenderProxyIface_GetScreenScaleX();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern float RenderProxyIface_GetScreenScaleY();

		internal static void BeginDisplayData()
		{
			RenderProxyIface_BeginDisplayData();
		}

		internal static void EndDisplayData()
		{
			RenderProxyIface_EndDisplayData();
		}

		internal static float ScreenScaleX { get { return RenderProxyIface_GetScreenScaleX(); } }

		internal static float ScreenScaleY { get { return RenderProxyIface_GetScreenScaleY(); } }
	}
}
