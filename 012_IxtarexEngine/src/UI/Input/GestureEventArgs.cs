using System;

using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Input
{
	/// <summary>
	/// A recognised gesture: its kind, the object touched, how far the touch moved and how long it
	/// lasted, and where it was on the stage and on the object.
	/// </summary>
	public class GestureEventArgs : EventArgs
	{
		public enum EventType
		{
			Tap,
			SingleTap,
			DoubleTap,
			Swipe,
			Hold
		}

		public readonly EventType Type;
		public readonly InteractiveObject Target;
		public readonly float Displacement, Duration;

		public float StageX, StageY, LocalX, LocalY;

		public GestureEventArgs(EventType type, InteractiveObject target, float displacement, float duration)
		{
			Type = type;
			Target = target;
			Displacement = displacement;
			Duration = duration;
		}
	}
}
