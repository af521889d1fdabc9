// Stands in for the gl_fx input library's DefaultMouseEvent: the application that takes mouse
// input when none is named (used by 012 SWFComponent). None is set here.

namespace gl_fx
{
	/// <summary>Where mouse input goes by default.</summary>
	public static class DefaultMouseEvent
	{
		public static object DefaultApplication { get; set; }
	}
}
