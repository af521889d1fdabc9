using Ixtarex.Engine.UI.Flash.Events;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// A button's event: where the pointer was, on the button and on the stage, and which pointer
	/// it was. It bubbles up the display list as touches do.
	/// </summary>
	public class ButtonEventArgs : Event
	{
		public const string CLICK = "buttonClick";
		public const string PRESS = "buttonPress";
		public const string RELEASE = "buttonRelease";
		public const string RELEASE_OUTSIDE = "buttonReleaseOutside";
		public const string ROLL_OUT = "buttonRollOut";
		public const string L_PRESS = "buttonLPress";
		public const string R_PRESS = "buttonRPress";
		public const string L_RELEASE = "buttonLRelease";
		public const string R_RELEASE = "buttonRRelease";
		public const string BUMPER_L_PRESS = "buttonBumperLPress";
		public const string BUMPER_R_PRESS = "buttonBumperRPress";
		public const string BUMPER_L_RELEASE = "buttonBumperLRelease";
		public const string BUMPER_R_RELEASE = "buttonBumperRRelease";

		public float LocalX { get; private set; }
		public float LocalY { get; private set; }
		public float StageX { get; private set; }
		public float StageY { get; private set; }
		public int PointerId { get; private set; }

		/// <summary>
		/// The button's second flag when the event was made.
		/// </summary>
		public bool Flag { get; private set; }

		/// <summary>
		/// Whether the button was still pressed when the event was made.
		/// </summary>
		public bool Pressed { get; private set; }

		ButtonEventArgs(string type)
			: base(type, true, true)
		{
		}

		public static ButtonEventArgs Create(float localX, float localY, float stageX, float stageY, string type, int pointerId, bool flag = false, bool pressed = false)
		{
			return new ButtonEventArgs(type)
			{
				LocalX = localX,
				LocalY = localY,
				StageX = stageX,
				StageY = stageY,
				PointerId = pointerId,
				Flag = flag,
				Pressed = pressed,
			};
		}
	}
}
