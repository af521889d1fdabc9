using Ixtarex.Engine;

namespace Game.Transitions
{
	/// <summary>
	/// Adds source and target nodes to the scale settings. Only this class reads them.
	/// </summary>
	public class AbsoluteNodeScaleSettings : RelativeScaleSettings
	{
		public GameObject FromNode { private get; set; }

		public GameObject ToNode { private get; set; }

		protected Time _delay;

		/// <summary>
		/// One node of a path: the node and the value it gives.
		/// </summary>
		public record Data(IGameNode Node, Vector3 Value);
	}
}
