namespace Ixtarex.Engine
{
	/// <summary>
	/// A plane: the points p with Dot(Normal, p) == Distance.
	/// </summary>
	public struct Plane
	{
		public Vector3 Normal;
		public float Distance;

		public Plane(Vector3 normal, float distance)
		{
			this.Normal = normal;
			this.Distance = distance;
		}

		/// <summary>
		/// Where the ray from origin along direction meets the plane. False, with point zero, when
		/// the ray runs parallel to the plane or points away from it.
		/// </summary>
		public bool IntersectionTest(Vector3 origin, Vector3 direction, out Vector3 point)
		{
			point = Vector3.Zero;
			float along = Vector3.Dot(this.Normal, direction);
			if (along == 0)
				return false;

			float t = (this.Distance - Vector3.Dot(this.Normal, origin)) / along;
			if (t < 0)
				return false;

			point = origin + direction * t;
			return true;
		}
	}
}
