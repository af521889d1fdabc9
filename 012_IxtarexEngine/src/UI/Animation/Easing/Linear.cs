/*
 * Straight-line interpolation: all four methods compute the same c × t / d + b, so direction makes
 * no difference; t = 1, d = 4, b = 10, c = 20 returns 15. Tween starts with Linear.EaseIn as its
 * ease.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
	public class Linear
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Linear()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseIn(double t, double b, double c, double d)
		{
			return c * t / d + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseOut(double t, double b, double c, double d)
		{
			return c * t / d + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseInOut(double t, double b, double c, double d)
		{
			return c * t / d + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseNone(double t, double b, double c, double d)
		{
			return c * t / d + b;
		}
	}
}
