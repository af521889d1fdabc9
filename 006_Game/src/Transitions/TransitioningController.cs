using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Game.Transitions
{
	/// <summary>
	/// Plays several transitionings as one: the task of Play completes when all of them have.
	/// </summary>
	public class TransitioningController
	{
		private readonly List<Transitioning> transitionings = new List<Transitioning>();

		public TransitioningController AddTransitioning(IEnumerable<Transitioning> transitionings)
		{
			this.transitionings.AddRange(transitionings);
			return this;
		}

		public Task Play() => Task.WhenAll(transitionings.Select(transitioning => transitioning.CompletionTask));
	}
}
