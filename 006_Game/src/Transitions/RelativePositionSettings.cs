/*
 * Holds a duration and an easing choice, Quadratic InOut by default. Callers set them, but only
 * this assembly reads Duration, and only this class reads the easing.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Game.Components;
using Game.Utils;
using static Game.Utils.EaseHelper;
using Ixtarex.Engine;
using EaseDelegate = System.Func<float, float>;

namespace Game.Transitions
{
	public class RelativePositionSettings
	{
		public Time Duration { internal get; set; }

		public BaseFunction EaseBaseFunction { private get; set; } = BaseFunction.Quadratic;

		public Direction EaseDirection { private get; set; } = Direction.InOut;
	}
}
