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

		public EventType Type { get; private set; }
		public InteractiveObject Target { get; private set; }
		public float Displacement { get; private set; }
		public float Duration { get; private set; }

		public float StageX;
		public float StageY;
		public float LocalX;
		public float LocalY;

		public GestureEventArgs(EventType type, InteractiveObject target, float displacement, float duration)
		{
			Type = type;
			Target = target;
			Displacement = displacement;
			Duration = duration;
		}
	}
}
