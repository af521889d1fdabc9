using System;
using System.Diagnostics.CodeAnalysis;
using Game.Components;
using Ixtarex.Engine;
using EaseDelegate = System.Func<float, float>;

namespace Game.Transitions
{
	/// <summary>
	/// Adds source and target nodes. Both can be set from outside, but only this class reads them.
	/// </summary>
	public class AbsoluteNodePositionSettings : RelativePositionSettings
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
