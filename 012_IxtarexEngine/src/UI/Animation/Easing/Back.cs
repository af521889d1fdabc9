/*
 * Back curves: each method maps elapsed time t of duration d onto a value from b to b + c, with
 * the constant s pulling it briefly outside that range.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
	public class Back
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Back()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseIn(double t, double b, double c, double d)
		{
			// At t/d = 0.5 this gives 0.25 × (2.70158 × 0.5 − 1.70158) ≈ −0.088 of c, so the value
			// dips below b before rising.
			double s = 1.70158;
			return c * (t /= d) * t * ((s + 1) * t - s) + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseOut(double t, double b, double c, double d)
		{
			double s = 1.70158;
			return c * ((t = t / d - 1) * t * ((s + 1) * t + s) + 1) + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseInOut(double t, double b, double c, double d)
		{
			double s = 1.70158;
			// t is rescaled to 0..2 across the duration, and each half scales s by 1.525 for a
			// stronger overshoot.
			if ((t /= d / 2) < 1)
				return c / 2 * (t * t * (((s *= 1.525) + 1) * t - s)) + b;
			return c / 2 * ((t -= 2) * t * (((s *= 1.525) + 1) * t + s) + 2) + b;
		}
	}
}
