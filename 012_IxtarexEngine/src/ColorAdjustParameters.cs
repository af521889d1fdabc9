/*
 * Holds colour-adjustment settings: a black point and a white point, each a three-component
 * vector, and a saturation value. Each public property can only be written. It passes its value to
 * a private setter that stores it, splitting the points into their x, y and z components on the
 * way.
 */
using System.Runtime;
using System.Runtime.CompilerServices;
using glitch.ps3;

namespace Ixtarex.Engine
{
	public partial struct ColorAdjustParameters
	{
		private Vector3 blackPoint;
		private Vector3 whitePoint;
		private float saturation;

		private void setBlackPoint(float x, float y, float z) { blackPoint = new Vector3(x, y, z); }

		private void setWhitePoint(float x, float y, float z) { whitePoint = new Vector3(x, y, z); }

		private void setSaturation(float value) { saturation = value; }

		public Vector3 BlackPoint
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				setBlackPoint(value.x, value.y, value.z);
			}
		}

		public Vector3 WhitePoint
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				setWhitePoint(value.x, value.y, value.z);
			}
		}

		public float Saturation
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				setSaturation(value);
			}
		}
	}
}
