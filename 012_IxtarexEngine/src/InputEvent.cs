namespace Ixtarex.Engine
{
	/// <summary>
	/// An input event as the input manager's hooks receive it: its type, the device it came from,
	/// and for a touch its finger and place.
	/// </summary>
	public class InputEvent
	{
		public InputEvent(InputManager.InputEventType type, IInputDevice device)
		{
			this.Type = type;
			this.Device = device;
		}

		public InputManager.InputEventType Type { get; }

		public IInputDevice Device { get; }

		/// <summary>
		/// The finger of a touch event.
		/// </summary>
		public ulong TouchId { get; set; }

		/// <summary>
		/// Where a touch event is, in the screen's pixels.
		/// </summary>
		public Vector2 Position { get; set; }
	}
}
