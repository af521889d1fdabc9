// Stands in for the gl_fx input library's MouseEvent, the pointer as the desktop reports it
// (used by 012 SWFComponent for hover). Only what the code calls.

namespace gl_fx
{
	/// <summary>The mouse: its keys, button, time and position.</summary>
	public class MouseEvent
	{
		public bool AltKey { get; set; }
		public bool ButtonDown { get; set; }
		public bool CtrlKey { get; set; }
		public bool ShiftKey { get; set; }
		public long Timestamp { get; set; }
		public float localX;
		public float localY;
		public MouseEvent relatedEvent;
	}
}
