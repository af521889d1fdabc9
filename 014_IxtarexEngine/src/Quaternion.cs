/*
 * Represents 3D rotations as quaternions stored X, Y, Z, W at byte offsets 0, 4, 8 and 12, with W
 * as the scalar part. Rotations are built from an axis and angle or from a look direction,
 * composed with the quaternion * operator and applied to vectors with the Vector3 overload. They
 * are read back as an angle and axis or as yaw, pitch and roll. Every yaw/pitch/roll reader goes
 * through the YawPitchRoll property, which packs the angles into a Vector3, and ToEuler undoes its
 * sign changes.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	[ System.Serializable ]
	[StructLayout( LayoutKind.Explicit )]
	[FastAccess]
	public partial struct Quaternion : IEquatable<Quaternion> {
		[FieldOffset(0)] public float X;
		[FieldOffset(4)] public float Y;
		[FieldOffset(8)] public float Z;
		[FieldOffset(12)] public float W;

		public static readonly Quaternion Identity = new Quaternion( 0, 0, 0, 1 );

		/// <summary>
		/// Compares the squared length with 1, so the EPS tolerance applies to LengthSq rather than
		/// to Length.
		/// </summary>
		public bool IsUnit { [MethodImpl(MethodImplOptions.NoInlining)] get { return Math.Abs(LengthSq - 1) < EPS; } }

		public bool IsNaN { [MethodImpl(MethodImplOptions.NoInlining)] get { return float.IsNaN(X) || float.IsNaN(Y) || float.IsNaN(Z) || float.IsNaN(W); } }

		public bool IsInfinite { [MethodImpl(MethodImplOptions.NoInlining)] get { return float.IsInfinity(X) || float.IsInfinity(Y) || float.IsInfinity(Z) || float.IsInfinity(W); } }

		public bool IsValid { [MethodImpl(MethodImplOptions.NoInlining)] get { return !IsNaN && !IsInfinite; } }

		/// <summary>
		/// A double, so the float expressions it is compared against are widened to double for each
		/// check.
		/// </summary>
		private const double EPS = 1e-6;

		private float Length { [MethodImpl(MethodImplOptions.NoInlining)] get { return (float)Math.Sqrt(LengthSq); } }

		private float LengthSq { [MethodImpl(MethodImplOptions.NoInlining)] get { return X * X + Y * Y + Z * Z + W * W; } }

		[Obsolete("Deprectated. Use ToYawPitchRoll() and FromYawPitchRoll() instead. Yaw = -Y, Pitch = X, Roll = -Z")]
		public Vector3 EuleurRad { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

		[Obsolete("Deprectated. Use ToYawPitchRoll() and FromYawPitchRoll() instead. Yaw = -Y, Pitch = X, Roll = -Z")]
		public Vector3 EulerDeg { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Quaternion(float x, float y, float z, float w) {
			X = x;
			Y = y;
			Z = z;
			W = w;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Obsolete("Deprecated. Use ToYawPitchRoll() instead. Yaw = -Y, Pitch = X, Roll = -Z")]
		public void ToEuler(out Angle x, out Angle y, out Angle z) {
			// YawPitchRoll holds (−angleY, angleX, −angleZ); taking .Y, −.X and −.Z here returns
			// angleX, angleY and angleZ with their signs restored.
			Vector3 yawPitchRoll = YawPitchRoll;
			x = Angle.FromRadians(yawPitchRoll.Y);
			y = Angle.FromRadians(-yawPitchRoll.X);
			z = Angle.FromRadians(-yawPitchRoll.Z);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ToAngleAxis(out Angle angle, out Vector3 axis) {
			Quaternion q = this;
			// Works on a normalized copy, so this value is untouched and W is brought near [−1, 1]
			// before Acos.
			q.Normalize();
			float w = q.W;
			// Rounding can still leave W just outside [−1, 1], where Math.Acos returns NaN, so it
			// is clamped first.
			if (w > 1) w = 1;
			else if (w < -1) w = -1;
			float halfAngle = (float)Math.Acos(w);
			float s = (float)Math.Sin(halfAngle);
			// s is sin(half angle), which is near zero when the rotation is near no turn or a full
			// turn; the axis can't then be recovered by division, and Right is returned instead.
			if (s > EPS)
				axis = new Vector3(q.X / s, q.Y / s, q.Z / s);
			else
				axis = Vector3.Right;
			// For (0, 0.7071, 0, 0.7071): halfAngle = acos(0.7071) = π/4, s = 0.7071, so axis =
			// (0, 1, 0) and angle = π/2.
			angle = Angle.FromRadians(2 * halfAngle);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ToYawPitch(out Angle yaw, out Angle pitch) {
			Vector3 yawPitchRoll = YawPitchRoll;
			// Same as ToYawPitchRoll with roll dropped.
			yaw = Angle.FromRadians(yawPitchRoll.X);
			pitch = Angle.FromRadians(yawPitchRoll.Y);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ToYawPitchRoll(out Angle yaw, out Angle pitch, out Angle roll){
			Vector3 yawPitchRoll = YawPitchRoll;
			yaw = Angle.FromRadians(yawPitchRoll.X);
			pitch = Angle.FromRadians(yawPitchRoll.Y);
			roll = Angle.FromRadians(yawPitchRoll.Z);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Normalize() {
			float length = Length;
			// A zero quaternion is left as it is instead of being divided by zero.
			if (length > 0) {
				X /= length;
				Y /= length;
				Z /= length;
				W /= length;
			}
		}

		/// <summary>
		/// Initialized after Identity because static fields run in declaration order, so it copies
		/// the finished value.
		/// </summary>
		public static readonly Quaternion identity = Identity;

		/// <summary>
		/// The rotation by angle about axis (normalized here), counter-clockwise looking down the axis.
		/// </summary>
		public Quaternion(Vector3 axis, Angle angle) {
			axis.Normalize();
			// Degrees × π/360 is half the angle in radians: 90° gives π/4, so s = W = 0.7071.
			float half = angle.Degrees * (float)(Math.PI / 360.0);
			float s = (float)Math.Sin(half);
			X = axis.X * s;
			Y = axis.Y * s;
			Z = axis.Z * s;
			W = (float)Math.Cos(half);
		}

		/// <summary>
		/// a after b: rotating by the product rotates by b first, then by a.
		/// </summary>
		public static Quaternion operator *(Quaternion a, Quaternion b) {
			// The Hamilton product, which is not commutative: swapping a and b changes the order
			// the two rotations are applied in.
			return new Quaternion(
				a.W * b.X + a.X * b.W + a.Y * b.Z - a.Z * b.Y,
				a.W * b.Y - a.X * b.Z + a.Y * b.W + a.Z * b.X,
				a.W * b.Z + a.X * b.Y - a.Y * b.X + a.Z * b.W,
				a.W * b.W - a.X * b.X - a.Y * b.Y - a.Z * b.Z);
		}

		/// <summary>
		/// The rotation that undoes q, for a unit q.
		/// </summary>
		public static Quaternion Inverse(Quaternion q) {
			return new Quaternion(-q.X, -q.Y, -q.Z, q.W);
		}

		/// <summary>
		/// The vector v rotated by q (q v q*, for a unit q).
		/// </summary>
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.X, q.Y, q.Z);
			// Rotates without building q v q* in full: t = 2(u × v), then v + W·t + u × t. A
			// quarter turn about Up, u = (0, 0.7071, 0) with W = 0.7071, takes Front (0,0,1) to t
			// = (1.414, 0, 0) and then to (0,0,1) + (1,0,0) + (0,0,−1) = Right.
			Vector3 t = Vector3.Cross(u, v) * 2;
			return v + t * q.W + Vector3.Cross(u, t);
		}

		/// <summary>
		/// The rotation that turns Front to look along direction, keeping Up above: a yaw about Up
		/// after a pitch about Right, with no roll. A zero direction gives Identity.
		/// </summary>
		public static Quaternion LookRotation(Vector3 direction) {
			if (direction.IsZero)
				return Identity;
			direction.Normalize();
			// Atan2(X, Z) is 0 for Front and π/2 for Right; a yaw of π/2 about Up turns Front to
			// Right, as the vector rotation example shows.
			Angle yaw = Angle.FromRadians((float)Math.Atan2(direction.X, direction.Z));
			// Y is clamped because rounding after Normalize can push it past ±1, where Asin
			// returns NaN; straight Up gives pitch −π/2, which turns Front to Up about Right.
			Angle pitch = Angle.FromRadians(-(float)Math.Asin(Math.Max(-1, Math.Min(1, direction.Y))));
			// The product applies the pitch first, then the yaw.
			return new Quaternion(Vector3.Up, yaw) * new Quaternion(Vector3.Right, pitch);
		}

		/// <summary>
		/// The new axis rotation is applied after q.
		/// </summary>
		public static Quaternion RotateAroundAxis(Quaternion q, Vector3 axis, Angle angle) { return new Quaternion(axis, angle) * q; }
		public static Vector3 RotateVector(Vector3 v, Quaternion q) { return q * v; }

		public static bool operator ==(Quaternion a, Quaternion b) { return a.Equals(b); }
		public static bool operator !=(Quaternion a, Quaternion b) { return !a.Equals(b); }

		/// <summary>
		/// Exact component comparison, so a quaternion with a NaN component is never equal to
		/// anything, itself included.
		/// </summary>
		public bool Equals(Quaternion other) { return X == other.X && Y == other.Y && Z == other.Z && W == other.W; }
		public override bool Equals(object obj) { return obj is Quaternion && Equals((Quaternion)obj); }
		public override int GetHashCode() { return HashCode.Combine(X, Y, Z, W); }

		public Vector3 YawPitchRoll {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get {
				// The sine of the X angle; clamped because rounding on a near-unit value can push
				// it past ±1, where Asin returns NaN.
				float sinPitch = 2 * (W * X - Y * Z);
				if (sinPitch > 1) sinPitch = 1;
				else if (sinPitch < -1) sinPitch = -1;
				float angleX = (float)Math.Asin(sinPitch);
				float angleY = (float)Math.Atan2(2 * (X * Z + W * Y), 1 - 2 * (X * X + Y * Y));
				float angleZ = (float)Math.Atan2(2 * (X * Y + W * Z), 1 - 2 * (X * X + Z * Z));
				// Identity gives all zeros; a quarter turn about Up, (0, 0.7071, 0, 0.7071), gives
				// angleY = atan2(1, 0) = π/2 and returns (−π/2, 0, 0).
				return new Vector3(-angleY, angleX, -angleZ);
			}
		}
	};
}
