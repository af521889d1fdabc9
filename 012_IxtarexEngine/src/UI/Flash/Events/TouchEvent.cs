namespace Ixtarex.Engine.UI.Flash.Events
{
	/// <summary>
	/// The event types of a touch, as listeners name them.
	/// </summary>
	public static class TouchEvent
	{
		public const string TOUCH_BEGIN = "touchBegin";
		public const string TOUCH_MOVE = "touchMove";
		public const string TOUCH_END = "touchEnd";
		public const string TOUCH_TAP = "touchTap";

		// The tap handlers read a tap (a touch ending on the object it began on) as its END.
		public const string END = TOUCH_TAP;
		public const string TouchTap = TOUCH_TAP;
	}
}
