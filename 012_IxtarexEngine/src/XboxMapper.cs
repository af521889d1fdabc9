/*
 * Translates native pad readings into Gamepad.InputSource values through the sink it is handed.
 * Buttons go through a lookup table, and sticks are split into four nonnegative directions.
 * Triggers pass through as they are, while accelerometer and gyroscope vectors are split per
 * component. Gamepad(InputManager) picks this mapper when the platform is not iOS, tvOS or macOS.
 */
using System;

namespace Ixtarex.Engine
{
    internal class XboxMapper : IGamepadMapper
    {
		/// <summary>
		/// Position is the native button index, so index 0 is Action1 and 9 is Start. The table
		/// holds 14 entries, fewer than the 17 Gamepad stores, so indices 14 to 16 produce no
		/// change.
		/// </summary>
		private readonly Gamepad.InputSource[] buttonMapping = {
			Gamepad.InputSource.Action1,
			Gamepad.InputSource.Action2,
			Gamepad.InputSource.Action3,
			Gamepad.InputSource.Action4,

			Gamepad.InputSource.LeftTrigger,
			Gamepad.InputSource.RightTrigger,

			Gamepad.InputSource.LeftStickButton,
			Gamepad.InputSource.RightStickButton,

			Gamepad.InputSource.Back,
			Gamepad.InputSource.Start,

			Gamepad.InputSource.DPadUp,
			Gamepad.InputSource.DPadDown,
			Gamepad.InputSource.DPadLeft,
			Gamepad.InputSource.DPadRight,
		};

        /// <summary>
        /// Pressed reports 1 and released reports 0; indices past the table are ignored.
        /// </summary>
        public void OnButtonChanged(int button, bool pressed, Action<Gamepad.InputSource, float> onInputChanged)
        {
			if (button < buttonMapping.Length)
			{
				onInputChanged(buttonMapping[button], pressed ? 1f : 0f);
			}
		}

        /// <summary>
        /// Every call reports all four directions of the stick, so a direction that is not pushed
        /// returns to 0. Negative components become positive amounts on Down and Left. Example:
        /// (0.3, -0.8) gives Up 0, Down 0.8, Left 0, Right 0.3. An unlisted Stick value reports
        /// nothing.
        /// </summary>
        public void OnStickChanged(Gamepad.Stick stick, Vector2 value, Action<Gamepad.InputSource, float> onInputChanged)
        {
			switch (stick)
			{
				case Gamepad.Stick.Digital:

					onInputChanged(Gamepad.InputSource.DigitalStickUp, value.y > 0f ? value.y : 0f);
					onInputChanged(Gamepad.InputSource.DigitalStickDown, value.y < 0f ? -value.y : 0f);
					onInputChanged(Gamepad.InputSource.DigitalStickLeft, value.x < 0f ? -value.x : 0f);
					onInputChanged(Gamepad.InputSource.DigitalStickRight, value.x > 0f ? value.x : 0f);

					break;

				case Gamepad.Stick.Left:

					onInputChanged(Gamepad.InputSource.LeftStickUp, value.y > 0f ? value.y : 0f);
					onInputChanged(Gamepad.InputSource.LeftStickDown, value.y < 0f ? -value.y : 0f);
					onInputChanged(Gamepad.InputSource.LeftStickLeft, value.x < 0f ? -value.x : 0f);
					onInputChanged(Gamepad.InputSource.LeftStickRight, value.x > 0f ? value.x : 0f);

					break;

				case Gamepad.Stick.Right:

					onInputChanged(Gamepad.InputSource.RightStickUp, value.y > 0f ? value.y : 0f);
					onInputChanged(Gamepad.InputSource.RightStickDown, value.y < 0f ? -value.y : 0f);
					onInputChanged(Gamepad.InputSource.RightStickLeft, value.x < 0f ? -value.x : 0f);
					onInputChanged(Gamepad.InputSource.RightStickRight, value.x > 0f ? value.x : 0f);

					break;
			}
		}

        /// <summary>
        /// Trigger values pass through unchanged; no range is enforced here.
        /// </summary>
        public void OnAxisChanged(Gamepad.AxisType axis, float value, Action<Gamepad.InputSource, float> onInputChanged)
        {
			switch (axis)
			{
				case Gamepad.AxisType.LeftTrigger:
					onInputChanged(Gamepad.InputSource.LeftTriggerAxis, value);
					break;

				case Gamepad.AxisType.RightTrigger:
					onInputChanged(Gamepad.InputSource.RightTriggerAxis, value);
					break;
			}
		}

        /// <summary>
        /// Up comes from y, right from x and forward from z. The Apple mapper instead takes up from
        /// x and right from y.
        /// </summary>
        public void OnAccelerationChanged(Gamepad.AccelerometerType accelIndex, Vector3 value, Action<Gamepad.InputSource, float> onInputChanged)
        {
            switch (accelIndex)
            {
                case Gamepad.AccelerometerType.Main:
                    onInputChanged(Gamepad.InputSource.AccelMainUpAxis, value.y);
                    onInputChanged(Gamepad.InputSource.AccelMainRightAxis, value.x);
                    onInputChanged(Gamepad.InputSource.AccelMainForwardAxis, value.z);
                    break;

                case Gamepad.AccelerometerType.Auxiliary:
                    onInputChanged(Gamepad.InputSource.AccelAuxiliaryUpAxis, value.y);
                    onInputChanged(Gamepad.InputSource.AccelAuxiliaryRightAxis, value.x);
                    onInputChanged(Gamepad.InputSource.AccelAuxiliaryForwardAxis, value.z);
                    break;
            }
        }

        /// <summary>
        /// Yaw comes from z, pitch from y and roll from x, for both gyroscopes.
        /// </summary>
        public void OnGyroscopeChanged(Gamepad.GyroscopeType gyroIndex, Vector3 value, Action<Gamepad.InputSource, float> onInputChanged)
        {
            switch (gyroIndex)
            {
                case Gamepad.GyroscopeType.Main:
                    onInputChanged(Gamepad.InputSource.GyroMainYaw, value.z);
                    onInputChanged(Gamepad.InputSource.GyroMainPitch, value.y);
                    onInputChanged(Gamepad.InputSource.GyroMainRoll, value.x);
                    break;

                case Gamepad.GyroscopeType.Auxiliary:
                    onInputChanged(Gamepad.InputSource.GyroAuxiliaryYaw, value.z);
                    onInputChanged(Gamepad.InputSource.GyroAuxiliaryPitch, value.y);
                    onInputChanged(Gamepad.InputSource.GyroAuxiliaryRoll, value.x);
                    break;
            }
        }
    }
}
