/*
 * Quarter-circle curves built on square roots; t must stay within 0..d, since outside it the
 * root's argument turns negative and Math.Sqrt returns NaN.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
	public class Circular
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Circular()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseIn(double t, double b, double c, double d)
		{
			// At t/d = 0.5 the result is 1 − √0.75 ≈ 0.134 of c.
			return -c * (System.Math.Sqrt(1 - (t /= d) * t) - 1) + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseOut(double t, double b, double c, double d)
		{
			return c * System.Math.Sqrt(1 - (t = t / d - 1) * t) + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseInOut(double t, double b, double c, double d)
		{
			if ((t /= d / 2) < 1)
				return -c / 2 * (System.Math.Sqrt(1 - t * t) - 1) + b;
			return c / 2 * (System.Math.Sqrt(1 - (t -= 2) * t) + 1) + b;
		}
	}
}
