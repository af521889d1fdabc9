// Stands in for the gl_fx library's PlatformWrapper, which names the host (used by 012
// SWFComponent). Only what the code calls.
using System;

namespace gl_fx
{
	/// <summary>The host the program runs on.</summary>
	public static class PlatformWrapper
	{
		public static Platform Platform => OperatingSystem.IsWindows() ? Platform.Win32 : Platform.Other;
	}
}
