using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A device the player gives input with (mouse, keyboard, gamepad): it tells of its keys as
	/// they change, and hands its other changes to the bindings listening to it once a frame.
	/// </summary>
	public interface IInputDevice
	{
		event Action<InputManager.Key, bool> KeyChanged;

		void DispatchInputEvents();
	}
}
