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

		public const string END = TOUCH_END;
		public const string TouchTap = TOUCH_TAP;
	}
}
