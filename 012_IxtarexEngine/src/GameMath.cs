namespace Ixtarex.Engine
{
	/// <summary>
	/// Interpolations that the game's fades ease with.
	/// </summary>
	public static class GameMath
	{
		/// <summary>
		/// From a to b as t goes from 0 to 1, starting and ending slowly (t is clamped to 0..1).
		/// </summary>
		public static float SmoothLerp(float a, float b, float t)
		{
			t = Mathf.Clamp01(t);
			return Mathf.Lerp(a, b, t * t * (3 - 2 * t));
		}
	}
}
