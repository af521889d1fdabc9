/*
 * Holds tuning values for a pad: dead zone, maximum raw value, response Curve and X and Y
 * inversion for each stick, plus one sensitivity value. Values can only be set from outside, and
 * the constructor fills in defaults.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public class GamepadSettings
    {
		float sensitivity;
		float leftStickDeadZone;
		float leftStickMaxRawValue;
		float rightStickDeadZone;
		float rightStickMaxRawValue;
		Curve leftStickResponse;
		bool leftStickInvertX;
		bool leftStickInvertY;

		Curve rightStickResponse;
		bool rightStickInvertX;
		bool rightStickInvertY;

        /// <summary>
        /// Not set in the constructor, so it starts at 0 until assigned.
        /// </summary>
        public float Sensitivity { [MethodImpl(MethodImplOptions.NoInlining)] set { sensitivity = value; } }

		public float LeftStickDeadZone { [MethodImpl(MethodImplOptions.NoInlining)] set { leftStickDeadZone = value; } }

		public float LeftStickMaxRawValue { [MethodImpl(MethodImplOptions.NoInlining)] set { leftStickMaxRawValue = value; } }

		public Curve LeftStickResponse { [MethodImpl(MethodImplOptions.NoInlining)] set { leftStickResponse = value; } }

		public bool LeftStickInvertX { [MethodImpl(MethodImplOptions.NoInlining)] set { leftStickInvertX = value; } }

		public bool LeftStickInvertY { [MethodImpl(MethodImplOptions.NoInlining)] set { leftStickInvertY = value; } }

		public float RightStickDeadZone { [MethodImpl(MethodImplOptions.NoInlining)] set { rightStickDeadZone = value; } }

		public float RightStickMaxRawValue { [MethodImpl(MethodImplOptions.NoInlining)] set { rightStickMaxRawValue = value; } }

		public Curve RightStickResponse { [MethodImpl(MethodImplOptions.NoInlining)] set { rightStickResponse = value; } }

		public bool RightStickInvertX { [MethodImpl(MethodImplOptions.NoInlining)] set { rightStickInvertX = value; } }

		public bool RightStickInvertY { [MethodImpl(MethodImplOptions.NoInlining)] set { rightStickInvertY = value; } }

		/// <summary>
		/// Both sticks get the same defaults: dead zone 0.2, maximum raw value 1, Curve.S response
		/// and no inversion on either axis.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GamepadSettings()
		{
			leftStickDeadZone = 0.2f;
			leftStickMaxRawValue = 1f;
			leftStickResponse = Curve.S;
			leftStickInvertX = false;
			leftStickInvertY = false;

			rightStickDeadZone = 0.2f;
			rightStickMaxRawValue = 1f;
			rightStickResponse = Curve.S;
			rightStickInvertX = false;
			rightStickInvertY = false;
		}
	}
}
