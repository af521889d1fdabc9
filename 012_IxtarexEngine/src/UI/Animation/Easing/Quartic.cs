/*
 * Quartic curves on (t/d)⁴, with EaseOut mirrored about the end and EaseInOut split at d/2.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
	public class Quartic
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Quartic()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseIn(double t, double b, double c, double d)
		{
			return c * (t /= d) * t * t * t + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseOut(double t, double b, double c, double d)
		{
			// At t/d = 0.5 this gives −((−0.5)⁴ − 1) = 0.9375 of c.
			return -c * ((t = t / d - 1) * t * t * t - 1) + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseInOut(double t, double b, double c, double d)
		{
			if ((t /= d / 2) < 1)
				return c / 2 * t * t * t * t + b;
			// Subtracting 2 runs t from −1 to 0 in the second half, so the result climbs from b +
			// c/2 to b + c.
			return -c / 2 * ((t -= 2) * t * t * t - 2) + b;
		}
    }
}
