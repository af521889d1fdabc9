using Ixtarex.Engine.UI.Flash.Events;

namespace Ixtarex.Engine.UI.Flash.Display
{
	/// <summary>
	/// One touch point's event. It bubbles from the object under the touch up through its parents
	/// until a handler stops it.
	/// </summary>
	public class TouchEventArgs : Event
	{
		/// <summary>
		/// The pad or stick that produced the input when it did not come from a finger.
		/// </summary>
		public enum HardwareInput
		{
			None,
			LB,
			RB,
			LS,
			RS,
		}

		public const string TOUCH_TAP = TouchEvent.TOUCH_TAP;

		public readonly string type;

		/// <summary>
		/// Whether the touch stops at the object that handles it; false lets it go on past.
		/// </summary>
		public bool blocksInput = true;

		public int TouchPointID { get; private set; }

		public HardwareInput HardwareInputType { get; set; }

		/// <summary>
		/// The position on the stage.
		/// </summary>
		public Vector2 GlobalPosition { get; private set; }

		public float StageX { get { return GlobalPosition.x; } }

		public float StageY { get { return GlobalPosition.y; } }

		/// <summary>
		/// The position in the space of the object the handler listens on.
		/// </summary>
		public Vector2 LocalPosition { get; internal set; }

		public float LocalX { get { return LocalPosition.x; } }

		public float LocalY { get { return LocalPosition.y; } }

		/// <summary>
		/// The display object the touch went to (the event's target).
		/// </summary>
		public DisplayObject tappedObject { get { return Target as DisplayObject; } }

		/// <summary>
		/// Setting it marks the touch as handled, which stops it going on to the parents.
		/// </summary>
		public bool handled { get { return Consumed; } set { if (value) StopPropaggation(); } }

		/// <summary>
		/// The movement since the previous event of the same touch point.
		/// </summary>
		private readonly Vector2 delta;

		public TouchEventArgs(string type)
			: this(-1, type, Vector2.Zero, Vector2.Zero, Vector2.Zero)
		{
		}

		public TouchEventArgs(int touchPointID, string type, Vector2 globalPosition, Vector2 localPosition, Vector2 delta)
			: base(type, true, true)
		{
			this.type = type;
			TouchPointID = touchPointID;
			GlobalPosition = globalPosition;
			LocalPosition = localPosition;
			this.delta = delta;
		}
	}
}
