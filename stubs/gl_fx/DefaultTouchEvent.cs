// Stands in for the gl_fx input library's DefaultTouchEvent: the application that takes touch
// input when none is named (used by 012 SWFComponent). None is set here.

namespace gl_fx
{
	/// <summary>Where touch input goes by default.</summary>
	public static class DefaultTouchEvent
	{
		public static object DefaultApplication { get; set; }
	}
}
