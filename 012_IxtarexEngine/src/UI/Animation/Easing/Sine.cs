/*
 * Curves on a quarter cosine or sine wave, or a half cosine for InOut, with no branches or special
 * cases.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Easing
{
    public class Sine
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Sine()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseIn(double t, double b, double c, double d)
		{
			// At t/d = 0.5 this gives 1 − cos(π/4) ≈ 0.293 of c; at t = d it gives b + c.
			return -c * System.Math.Cos(t / d * (System.Math.PI / 2)) + c + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseOut(double t, double b, double c, double d)
		{
			return c * System.Math.Sin(t / d * (System.Math.PI / 2)) + b;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double EaseInOut(double t, double b, double c, double d)
		{
			// The half cosine rises from b at t = 0 through b + c/2 at t = d/2 to b + c at t = d.
			return -c / 2 * (System.Math.Cos(System.Math.PI * t / d) - 1) + b;
		}
    }
}
