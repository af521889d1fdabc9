/*
 * Keeps an array of three Curves; Add takes a time, a Vector3 and an interpolation that defaults
 * to Cubic.
 */
using Ixtarex.Engine;

namespace Game.Utils
{
	public class Vector3Curve
	{
		private readonly Curve[] curves = new Curve[3];

		public void Add(float t, Vector3 value, CurveInterpolation interpolation = CurveInterpolation.Cubic) { }
	}
}
