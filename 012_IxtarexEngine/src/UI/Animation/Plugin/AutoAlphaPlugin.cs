/*
 * Plugin for the autoAlpha key. It tweens a number from a start alpha to an end alpha and, on
 * every update, sets the target's visible to true and writes that number to its alpha property.
 * Activate registers one instance under the key, so tweens hand the key to it.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Util;

namespace Ixtarex.Engine.UI.Animation.Plugin
{
	public class AutoAlphaPlugin : TweenPlugin
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AutoAlphaPlugin() : base()
		{
			propertyName = "autoAlpha";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Activate()
		{
			TweenPlugin.Activate(new AutoAlphaPlugin());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetFromTo(object target, Tween tween, object specifiedFrom, object specifiedTo, out object from, out object to)
		{

			// Both ends default to 1.0: a missing end holds alpha at 1, and a missing start on a
			// target without an alpha property starts from 1.
			from = 1.0;
			to = 1.0;
			// Without a given start the target's own alpha is the start.
			if (specifiedFrom != null)
				from = Convert.ToDouble(specifiedFrom);
			else if (target.GetType().GetProperty("alpha") != null)
				from = Convert.ToDouble(target.GetType().GetProperty("alpha").GetValue(target));
			if (specifiedTo != null)
				to = Convert.ToDouble(specifiedTo);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetValue(object target, Tween tween, object from, object to, double ratio, double linearRatio)
		{
			// Rounds to FlMath.DoublePrecision fractional digits before the value is written.
			object value = Math.Round(Interpolators.Interpolator.Interpolate(from, to, ratio), FlMath.DoublePrecision);

			// visible is set to true on every update, including one that writes an alpha of 0.
			target.Set("visible", true);
			target.Set("alpha", value);
		}
	}
}
