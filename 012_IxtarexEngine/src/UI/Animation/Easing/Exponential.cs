/*
 * Exponential curves on powers of two, with the endpoints handled separately because the formula
 * never reaches them exactly.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
	public class Exponential
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Exponential()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseIn(double t, double b, double c, double d)
		{
			// Without the t == 0 case the start would sit 2⁻¹⁰ ≈ 0.001 of c above b.
			return (t == 0) ? b : c * System.Math.Pow(2, 10 * (t / d - 1)) + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseOut(double t, double b, double c, double d)
		{
			// At t == d the formula would give 1 − 2⁻¹⁰ of c, so the end is returned as b + c
			// directly.
			return (t == d) ? b + c : c * (-System.Math.Pow(2, -10 * t / d) + 1) + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseInOut(double t, double b, double c, double d)
		{
			if (t == 0)
				return b;
			if (t == d)
				return b + c;
			if ((t /= d / 2) < 1)
				return c / 2 * System.Math.Pow(2, 10 * (t - 1)) + b;
			// --t moves the second half from the 1..2 scale to 0..1 before the decaying power.
			return c / 2 * (-System.Math.Pow(2, -10 * --t) + 2) + b;
		}
	}
}
