/*
 * A static holder for two uint-backed enums: gravity types and wind types.
 */
namespace glitch.collada
{
	public static class ps
	{
		public enum E_GRAVITY_TYPE : uint
		{
			EGT_PLANE,
			EGT_SPHERE
		}

		public enum E_WIND_TYPE : uint
		{
			EWT_PLANE,
			EWT_SPHERE,
			EWT_PLANE_ACCEL
		}
	}
}
