// Stands in for the gl_fx library's Platform, the kinds of host it runs on (used by 012
// SWFComponent). Only what the code calls.

namespace gl_fx
{
	/// <summary>The host the program runs on.</summary>
	public enum Platform
	{
		Other,
		Win32,
	}
}
