/*
 * Bounce curves built from four parabolic arcs in EaseOut; EaseIn mirrors EaseOut in time, and
 * EaseInOut joins the two, each covering half of c.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
	public class Bounce
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Bounce()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseIn(double t, double b, double c, double d)
		{
			return c - EaseOut(d - t, 0, c, d) + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseOut(double t, double b, double c, double d)
		{
			// The arcs split t/d at 1/2.75, 2/2.75 and 2.5/2.75; at t/d = 1 the last arc gives
			// 7.5625 × (0.125/2.75)² + 0.984375 = 1, ending exactly at b + c.
			if ((t /= d) < (1 / 2.75))
				return c * (7.5625 * t * t) + b;
			if (t < (2 / 2.75))
				return c * (7.5625 * (t -= (1.5 / 2.75)) * t + .75) + b;
			if (t < (2.5 / 2.75))
				return c * (7.5625 * (t -= (2.25 / 2.75)) * t + .9375) + b;
			return c * (7.5625 * (t -= (2.625 / 2.75)) * t + .984375) + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseInOut(double t, double b, double c, double d)
		{
			if (t < d / 2)
				return EaseIn(t * 2, 0, c, d) * .5 + b;
			return EaseOut(t * 2 - d, 0, c, d) * .5 + c * .5 + b;
		}
	}
}
