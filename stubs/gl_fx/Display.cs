// Stands in for the gl_fx library's Display, which takes the pointer for its own view (used by
// 012 SWFComponent). Only what the code calls: here it only keeps each pointer's phase and place,
// which InputDispatchBridge reads back.

namespace gl_fx
{
	/// <summary>Pointer presses, moves and releases for the view.</summary>
	public static class Display
	{
		public static void PointerPressed(long id, float x, float y)
		{
			InputDispatchBridge.Set((ulong)id, TouchPhase.Began, x, y);
		}

		public static void PointerMove(long id, float x, float y)
		{
			InputDispatchBridge.Set((ulong)id, TouchPhase.Moved, x, y);
		}

		public static void PointerReleased(long id, float x, float y)
		{
			InputDispatchBridge.Set((ulong)id, TouchPhase.Ended, x, y);
		}
	}
}
