using Ixtarex.Engine;

namespace Game.Transitions.Builder
{
	/// <summary>
	/// The end of a transitioning that the builder is told: the node to go to, and the space
	/// (world or the object's own) its value is read and set in.
	/// </summary>
	public class TransitioningTarget
	{
		public GameObject Node { get; private set; }

		public ReferenceMode ReferenceMode { get; private set; }

		public TransitioningTarget To(GameObject node)
		{
			Node = node;
			return this;
		}

		public TransitioningTarget InWorldSpace()
		{
			ReferenceMode = ReferenceMode.World;
			return this;
		}

		public TransitioningTarget InObjectSpace()
		{
			ReferenceMode = ReferenceMode.Local;
			return this;
		}
	}
}
