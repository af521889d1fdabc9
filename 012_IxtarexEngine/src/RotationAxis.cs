namespace Ixtarex.Engine
{
	/// <summary>
	/// A rotation by an angle (radians) about an axis; Matrix is the rotation as an orientation.
	/// </summary>
	public struct RotationAxis
	{
		public RotationAxis(Vector3 axis, double angle)
		{
			Matrix = new Quaternion(axis, Angle.FromRadians((float)angle));
		}

		public Quaternion Matrix { get; }
	}
}
