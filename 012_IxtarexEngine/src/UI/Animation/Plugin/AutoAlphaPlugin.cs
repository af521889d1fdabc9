using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Util;

namespace Ixtarex.Engine.UI.Animation.Plugin
{
	/// <summary>
	/// Handles the autoAlpha key by driving the target's alpha and keeping it visible.
	/// </summary>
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

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetFromTo(object target, Tween tween, object specifiedFrom, object specifiedTo, out object from, out object to)
		{

			from = 1.0;
			to = 1.0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetValue(object target, Tween tween, object from, object to, double ratio, double linearRatio)
		{
			object value = Math.Round(Interpolators.Interpolator.Interpolate(from, to, ratio), FlMath.DoublePrecision);

			// The target needs public visible and alpha properties; visible is forced true on
			// every update, before alpha is written.
			target.Set("visible", true);
			target.Set("alpha", value);
		}
	}
}
