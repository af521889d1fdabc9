/*
 * Value type holding a motor's maximum force and speed, passed by value to and from the native
 * joint functions.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public struct JointMotor2D
	{
		private float maxMotorForce;
		public float MaxMotorForce { [MethodImpl (MethodImplOptions.NoInlining)] set {
			maxMotorForce = value;
		}}

		private float motorSpeed;
		public float MotorSpeed { [MethodImpl (MethodImplOptions.NoInlining)] set {
			motorSpeed = value;
		}}
	}
}
