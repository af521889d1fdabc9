using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Animation.Interpolators
{
	/// <summary>
	/// Registry of interpolation methods keyed by exact value type.
	/// </summary>
	static class Interpolator
	{
		#region DELEGATES
		public delegate Object InterpolateMethod(Object from, Object to, Double ratio);
		#endregion

		#region MEMEBERS
		/// <summary>
		/// Static, so one registration serves every tween in the process.
		/// </summary>
		static readonly Dictionary<Type, InterpolateMethod> interpolatorByType = new Dictionary<Type, InterpolateMethod>();

		static Dictionary<Type, InterpolateMethod> InterpolatorByType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return interpolatorByType;
			}
		}
		#endregion


		#region METHODS
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetInterpolateMethod(Type type, InterpolateMethod method)
		{
			InterpolatorByType[type] = method;
		}

		/// <summary>
		/// The method registered for the exact type; numbers are registered up front, and a type
		/// with none snaps from the start value to the end value at the end.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static InterpolateMethod GetInterpolateMethod(Type type)
		{
			InterpolateMethod method;
			if (InterpolatorByType.TryGetValue(type, out method))
				return method;
			return (from, to, ratio) => ratio < 1.0 ? from : to;
		}

		/// <summary>
		/// The number between two numbers at the ratio.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double Interpolate(object from, object to, double ratio)
		{
			double start = Convert.ToDouble(from);
			return start + (Convert.ToDouble(to) - start) * ratio;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static Interpolator()
		{
			SetInterpolateMethod(typeof(float), (from, to, ratio) => (float)((float)from + ((float)to - (float)from) * ratio));
			SetInterpolateMethod(typeof(double), (from, to, ratio) => (double)from + ((double)to - (double)from) * ratio);
			SetInterpolateMethod(typeof(int), (from, to, ratio) => (int)System.Math.Round((int)from + ((int)to - (int)from) * ratio));
		}
		#endregion
	}
}
