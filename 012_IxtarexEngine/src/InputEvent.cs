namespace Ixtarex.Engine
{
	/// <summary>
	/// An input event as the input manager's hooks receive it: its type and the device it came
	/// from.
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
	}
}
