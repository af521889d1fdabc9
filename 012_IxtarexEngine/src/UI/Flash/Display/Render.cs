using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// The native renderer's calls that the display list makes while it draws.
	/// </summary>
	internal static class Render
	{
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void Render_SetClipRect(int x, int y, int width, int height, IntPtr renderHandler);

		/// <summary>
		/// Limits what is drawn next through the render handler to a rectangle of the screen.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetClipRect(int x, int y, int width, int height, IntPtr renderHandler)
		{
			Render_SetClipRect(x, y, width, height, renderHandler);
		}
	}
}
