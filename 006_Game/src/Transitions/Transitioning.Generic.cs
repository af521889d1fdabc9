/*
 * Connects the base class's eased ratio to typed values. On each update it calls both providers,
 * interpolates between their results by the ratio, and hands the result to the subclass to apply.
 * Because the providers run on every update, a moving end point is followed. The builder's start
 * provider instead caches its first read, so the start stays fixed.
 */
using System;
using Game.Components;
using Game.Utils;
using static Game.Utils.EaseHelper;
using Ixtarex.Engine;
using EaseDelegate = System.Func<float, float>;
using EaseFunction = Game.Utils.EaseHelper.BaseFunction;

namespace Game.Transitions
{
	public abstract partial class Transitioning<TValue> : Transitioning, Ixtarex.Aspects.IFastAccess
	{
		readonly Func<TValue> fromValueProvider;
		readonly Func<TValue> toValueProvider;

		protected Transitioning(Func<TValue> fromValueProvider, Func<TValue> toValueProvider, Time duration, BaseFunction baseFunction = defaultBaseFunction, Direction direction = defaultDirection)
			: base(duration, baseFunction, direction)
		{
			this.fromValueProvider = fromValueProvider;
			this.toValueProvider = toValueProvider;
		}

		protected sealed override void UpdateTransitioning(float ratio)
		{
			// The start provider is called before the end one on every update, including the
			// first, which comes from OnStart.
			TValue interpolated = Interpolate(fromValueProvider(), toValueProvider(), ratio);
			UpdateValue(interpolated);
		}

		protected abstract TValue Interpolate(TValue fromValue, TValue toValue, float ratio);

		protected abstract void UpdateValue(TValue currentValue);

		#region FastAccess
		/// <summary>
		/// No keys are registered for this generic type.
		/// </summary>
		private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>();
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
			Ixtarex.Aspects.FastAccess.SetFastValue<Transitioning<TValue>>(__FastAccessMap, this, token, level, value);
		}
		#endregion
	}
}
