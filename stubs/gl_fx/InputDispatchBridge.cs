// Stands in for the gl_fx input library's InputDispatchBridge, which holds the platform's touches
// by id (used by 012 SWFComponent). Only what the code calls. No device feeds it here: the
// touches are the ones Display was given.
using System.Collections.Generic;

namespace gl_fx
{
	/// <summary>The platform's touches by id, and the primary one.</summary>
	public static class InputDispatchBridge
	{
		static readonly Dictionary<ulong, TouchState> touches = new Dictionary<ulong, TouchState>();
		static ulong primaryTouchId;

		/// <summary>The touch with this id; an id never seen reads as a touch at 0, 0.</summary>
		public static TouchState ActualValue(this ulong touchId)
		{
			lock (touches)
			{
				if (!touches.TryGetValue(touchId, out var state))
				{
					state = new TouchState();
					touches[touchId] = state;
				}
				return state;
			}
		}

		/// <summary>The phase as a TouchPadEvent type.</summary>
		public static int ToTouchPadEventType(this TouchPhase phase)
		{
			switch (phase)
			{
				case TouchPhase.Began: return TouchPadEvent.TOUCH_BEGIN;
				case TouchPhase.Moved: return TouchPadEvent.TOUCH_MOVED;
				case TouchPhase.Ended: return TouchPadEvent.TOUCH_ENDED;
				default: return TouchPadEvent.TOUCH_CANCELLED;
			}
		}

		public static ulong PrimaryTouchID()
		{
			return primaryTouchId;
		}

		public static double TouchX(ulong touchId)
		{
			return touchId.ActualValue().TouchX;
		}

		public static double TouchY(ulong touchId)
		{
			return touchId.ActualValue().TouchY;
		}

		internal static void Set(ulong touchId, TouchPhase phase, double x, double y)
		{
			var state = touchId.ActualValue();
			state.TouchPhase = phase;
			state.TouchX = x;
			state.TouchY = y;
			if (phase == TouchPhase.Began)
			{
				primaryTouchId = touchId;
				state.TouchPrimary = 1;
			}
		}
	}
}
