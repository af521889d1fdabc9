using System;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Turns one kind of pad's native buttons and sensors into the gamepad's input sources.
	/// </summary>
	public interface IGamepadMapper
	{
		void OnButtonChanged(int button, bool pressed, Action<Gamepad.InputSource, float> onInputChanged);

		void OnStickChanged(Gamepad.Stick stick, Vector2 value, Action<Gamepad.InputSource, float> onInputChanged);

		void OnAxisChanged(Gamepad.AxisType axis, float value, Action<Gamepad.InputSource, float> onInputChanged);

		void OnAccelerationChanged(Gamepad.AccelerometerType accelIndex, Vector3 value, Action<Gamepad.InputSource, float> onInputChanged);

		void OnGyroscopeChanged(Gamepad.GyroscopeType gyroIndex, Vector3 value, Action<Gamepad.InputSource, float> onInputChanged);
	}
}
