using System;
using Ixtarex.Engine;

namespace Game.Transitions.Builder
{
	/// <summary>
	/// What Transitioning.Builder hands out (a new BaseTransitioningBuilder on each access): set the
	/// duration and easing, then build a position or rotation transitioning towards a target.
	/// </summary>
	public interface IBaseTransitioningBuilder
	{
		IBaseTransitioningBuilder WithTimeDuration(Time duration);
		IBaseTransitioningBuilder WithSmooth();
		PositionTransitioning WithPosition(Func<TransitioningTarget, TransitioningTarget> target);
		RotationTransitioning WithRotation(Func<TransitioningTarget, TransitioningTarget> target);
	}
}
