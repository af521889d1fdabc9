/*
 * Builds a rotation transitioning toward the target node's rotation, read in object space, over a
 * duration of 2 with sine easing. When the target has no node, it builds a zero-duration one with
 * no value providers. Each property read builds a new transitioning.
 */
using System.Threading.Tasks;
using static Game.Utils.EaseHelper;
using Ixtarex.Engine;
using static Game.Transitions.Builder.ReferenceMode;

namespace Game.Transitions.Builder
{
	public class RotationTransitioningBuilder : IRotationTransitioningBuilder
	{
		readonly GameObject target;
		readonly ReferenceMode referenceMode;

		BaseFunction baseFunction;

		public Task AsCompletionTask
		{
			get
			{
				RotationTransitioning transitioning = CreateTransitioning();

				// Unlike the position builder, this runs one update step before the task is
				// returned. That step reads the start value and applies a first eased ratio.
				transitioning.OnUpdate();

				return transitioning.CompletionTask;
			}
		}

		/// <summary>
		/// The transitioning itself, built anew on each read.
		/// </summary>
		public RotationTransitioning AsComponent => CreateTransitioning();

		public RotationTransitioningBuilder(GameObject target, ReferenceMode referenceMode)
		{
			this.target = target;
			this.referenceMode = referenceMode;
		}

		RotationTransitioning CreateTransitioning()
		{
			RotationTransitioning result = null;

			if (target.NodeOrNull != null)
			{
				GameObject node = target.NodeOrNull;

				result = Transitioning.Builder
					.WithTimeDuration(2)
					.WithSmooth()
					.WithRotation(from => from.To(node)
						.InObjectSpace());
			}
			else
			{
				result = new RotationTransitioning(null, null, Time.Zero);
			}

			return result;
		}
	}
}
