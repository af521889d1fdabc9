using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The render device's adapter as the renderer sees it: how many threads record its commands.
	/// </summary>
	public class PlatformAdapter
	{
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int PlatformAdapter_GetDeviceThreadCount();

		public static readonly PlatformAdapter Current = new PlatformAdapter();

		public int GetDeviceThreadCount()
		{
			return PlatformAdapter_GetDeviceThreadCount();
		}
	}
}
