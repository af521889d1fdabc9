using System;
using Game.Utils;
using static Game.Utils.EaseHelper;
using Ixtarex.Engine;
using static Game.Transitions.Builder.ReferenceMode;

namespace Game.Transitions.Builder
{
	/// <summary>
	/// Transitioning.Builder returns a new instance on each access. The transitioning it builds goes
	/// from where its object stands when it starts to the target's node, in the target's space.
	/// </summary>
	public class BaseTransitioningBuilder : IBaseTransitioningBuilder
	{
		Time duration;
		BaseFunction baseFunction = Transitioning.defaultBaseFunction;

		public IBaseTransitioningBuilder WithTimeDuration(Time duration)
		{
			this.duration = duration;
			return this;
		}

		public IBaseTransitioningBuilder WithSmooth()
		{
			baseFunction = BaseFunction.Sine;
			return this;
		}

		public PositionTransitioning WithPosition(Func<TransitioningTarget, TransitioningTarget> target) =>
			With<Vector3, PositionTransitioning>(target, Position, (from, to) => new PositionTransitioning(from, to, duration, baseFunction));

		public RotationTransitioning WithRotation(Func<TransitioningTarget, TransitioningTarget> target) =>
			With<Quaternion, RotationTransitioning>(target, Rotation, (from, to) => new RotationTransitioning(from, to, duration, baseFunction));

		/// <summary>
		/// The start is read once, from the transitioning's own object when it first updates; the end
		/// is read from the target's node on every update.
		/// </summary>
		static TTransitioning With<TValue, TTransitioning>(Func<TransitioningTarget, TransitioningTarget> target, Func<GameObject, ReferenceMode, TValue> read,
			Func<Func<TValue>, Func<TValue>, TTransitioning> create) where TValue : struct where TTransitioning : Transitioning
		{
			TransitioningTarget to = target(new TransitioningTarget());
			TTransitioning result = null;
			TValue? from = null;
			result = create(() => from ??= read(result.GameObject, to.ReferenceMode), () => read(to.Node, to.ReferenceMode));
			return result;
		}

		static Vector3 Position(GameObject node, ReferenceMode referenceMode) => referenceMode == ReferenceMode.World ? node.WorldPosition : node.LocalPosition;

		static Quaternion Rotation(GameObject node, ReferenceMode referenceMode) => referenceMode == ReferenceMode.World ? node.WorldRotation : node.LocalRotation;
	}
}
