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

		}
		#endregion
	}
}
