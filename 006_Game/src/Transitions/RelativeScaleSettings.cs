/*
 * Holds a duration and a base ease function, Quadratic by default, which callers set and only this
 * assembly reads.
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
	public class RelativeScaleSettings
	{
		public BaseFunction EaseBaseFunction { internal get; set; } = BaseFunction.Quadratic;

		public Time Duration { internal get; set; }
	}
}
