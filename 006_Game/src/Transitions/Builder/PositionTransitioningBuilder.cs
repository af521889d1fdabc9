/*
 * Builds a position transitioning that moves the object to its target's node in world space, over
 * a duration of 2 with sine easing. When the target has no node, it builds a zero-duration one
 * with no value providers instead. Each read of AsCompletionTask or AsComponent builds a new
 * transitioning, so two reads give two independent ones.
 */
using System.Threading.Tasks;
using static Game.Utils.EaseHelper;
using Ixtarex.Engine;
using static Game.Transitions.Builder.ReferenceMode;

namespace Game.Transitions.Builder
{
	public class PositionTransitioningBuilder : IPositionTransitioningBuilder
	{
		readonly GameObject target;
		readonly ReferenceMode referenceMode;

		BaseFunction baseFunction;
		Direction direction;

		public Task AsCompletionTask
		{
			get
			{
				PositionTransitioning transitioning = CreateTransitioning();

				return transitioning.CompletionTask;
			}
		}

		/// <summary>
		/// The transitioning itself, built anew on each read.
		/// </summary>
		public PositionTransitioning AsComponent => CreateTransitioning();

		public PositionTransitioningBuilder(GameObject target, ReferenceMode referenceMode)
		{
			this.target = target;
			this.referenceMode = referenceMode;
		}

		PositionTransitioning CreateTransitioning()
		{
			PositionTransitioning result = null;

			if (target.NodeOrNull != null)
			{
				GameObject node = target.NodeOrNull;

				// The node reference is captured here, and the transitioning then reads that
				// node's world position on every update.
				result = Transitioning.Builder
					.WithTimeDuration(2)
					.WithSmooth()
					.WithPosition(from => from.To(node)
						.InWorldSpace());
			}
			else
			{
				result = new PositionTransitioning(null, null, Time.Zero);
			}

			return result;
		}
	}
}
