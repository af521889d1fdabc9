/*
 * Cubic curves: EaseIn grows with (t/d)³, EaseOut is its mirror near the end, and EaseInOut splits
 * the duration at d/2.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
    /// <summary>
    /// Cubic curve, reached through EaseType.CubicIn, CubicOut and CubicInOut.
    /// </summary>
    public class Cubic
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Cubic()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseIn(double t, double b, double c, double d)
		{
			return c * (t /= d) * t * t + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseOut(double t, double b, double c, double d)
		{
			// Shifting t to t/d − 1 mirrors the cubic: at t/d = 0.5 it gives (−0.5)³ + 1 = 0.875
			// of c.
			return c * ((t = t / d - 1) * t * t + 1) + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseInOut(double t, double b, double c, double d)
		{
			// t is rescaled to 0..2; the second half subtracts 2 so t runs from −1 up to 0 and
			// ends at b + c.
			if ((t /= d / 2) < 1)
				return c / 2 * t * t * t + b;
			return c / 2 * ((t -= 2) * t * t + 2) + b;
		}
    }
}
