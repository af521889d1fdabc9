/*
 * Holds a joint's lower and upper angle limits, stored in radians.
 */
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Represents a range of angles.
	/// </summary>
	public struct JointAngleLimits2D
	{
		private float lowerAngle;
		private float upperAngle;

		/// <summary>
		/// Degrees become radians: 90 / (180 / π) ≈ 1.5708.
		/// </summary>
		public Angle LowerAngle { [MethodImpl(MethodImplOptions.NoInlining)] set { lowerAngle = value.Degrees / (180f / (float)System.Math.PI); } }

		public Angle UpperAngle { [MethodImpl(MethodImplOptions.NoInlining)] set { upperAngle = value.Degrees / (180f / (float)System.Math.PI); } }
	}
}
