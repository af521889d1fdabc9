/*
 * Quadratic curves: EaseIn grows with (t/d)², EaseOut is the parabola that slows toward the end,
 * and EaseInOut joins the two at d/2.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
	public class Quadratic
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Quadratic()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseIn(double t, double b, double c, double d)
		{
			return c * (t /= d) * t + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseOut(double t, double b, double c, double d)
		{
			// At t/d = 0.5, −0.5 × (0.5 − 2) = 0.75 of c.
			return -c * (t /= d) * (t - 2) + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseInOut(double t, double b, double c, double d)
		{
			if ((t /= d / 2) < 1)
				return c / 2 * t * t + b;
			// --t shifts the second half from 1..2 to 0..1, reaching c/2 at its start and b + c at
			// t = d.
			return -c / 2 * ((--t) * (t - 2) - 1) + b;
		}
	}
}
