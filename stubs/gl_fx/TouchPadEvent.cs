// Stands in for the gl_fx input library's TouchPadEvent, one touch as the platform reports it
// (used by 012 SWFComponent). Only what the code calls.

namespace gl_fx
{
	/// <summary>One touch: its phase, time, id and position.</summary>
	public class TouchPadEvent
	{
		public const int TOUCH_BEGIN = 0;
		public const int TOUCH_MOVED = 1;
		public const int TOUCH_ENDED = 2;
		public const int TOUCH_CANCELLED = 3;

		public int type;
		public long timestamp;
		public long id;
		public float x;
		public float y;
		public float pressure;
		public float size;

		public TouchPadEvent(int type, long timestamp, long id, float x, float y, float pressure, float size)
		{
			this.type = type;
			this.timestamp = timestamp;
			this.id = id;
			this.x = x;
			this.y = y;
			this.pressure = pressure;
			this.size = size;
		}
	}
}
