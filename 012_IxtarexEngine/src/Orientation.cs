namespace Ixtarex.Engine
{
	/// <summary>
	/// Fixed orientations (world rotations) about the Z axis, named by the axis each turns and
	/// where it turns it: XToY turns X onto Y, XToYm turns X onto -Y, YToYm turns Y onto -Y.
	/// </summary>
	public static class Orientation
	{
		public static readonly Quaternion XToY = new Quaternion(Vector3.Front, Angle.FromDegrees(90));

		public static readonly Quaternion XToYm = new Quaternion(Vector3.Front, Angle.FromDegrees(-90));

		public static readonly Quaternion YToYm = new Quaternion(Vector3.Front, Angle.FromDegrees(180));
	}
}
