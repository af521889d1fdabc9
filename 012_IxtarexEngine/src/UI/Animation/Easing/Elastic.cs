/*
 * Elastic curves: a sine wave whose amplitude grows (EaseIn) or decays (EaseOut) by powers of two,
 * with period p = 0.3 × d (0.45 × d for InOut) and phase shift s = p / 4. The endpoints are
 * returned directly rather than computed.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
	public class Elastic
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Elastic()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseIn(double t, double b, double c, double d)
		{
			// t is tested against exactly 0 before scaling and t/d against exactly 1 after it, so
			// only those exact inputs take the shortcut.
			if (t == 0)
				return b;
			if ((t /= d) == 1)
				return b + c;
			double p = d * .3;
			double s = p / 4;
			// t −= 1 makes the exponent 10 × (t/d − 1), so the oscillation starts at 2⁻¹⁰ of c and
			// reaches full size near the end; with d = 1, p = 0.3 and s = 0.075.
			return -(c * System.Math.Pow(2, 10 * (t -= 1)) * System.Math.Sin((t * d - s) * (2 * System.Math.PI) / p)) + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseOut(double t, double b, double c, double d)
		{
			if (t == 0)
				return b;
			if ((t /= d) == 1)
				return b + c;
			double p = d * .3;
			double s = p / 4;
			return c * System.Math.Pow(2, -10 * t) * System.Math.Sin((t * d - s) * (2 * System.Math.PI) / p) + c + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseInOut(double t, double b, double c, double d)
		{
			if (t == 0)
				return b;
			if ((t /= d / 2) == 2)
				return b + c;
			// t is on a 0..2 scale here; at t = 1 both branches give b + c/2, so the halves meet.
			double p = d * (.3 * 1.5);
			double s = p / 4;
			if (t < 1)
				return -.5 * (c * System.Math.Pow(2, 10 * (t -= 1)) * System.Math.Sin((t * d - s) * (2 * System.Math.PI) / p)) + b;
			return c * System.Math.Pow(2, -10 * (t -= 1)) * System.Math.Sin((t * d - s) * (2 * System.Math.PI) / p) * .5 + c + b;
		}
	}
}
