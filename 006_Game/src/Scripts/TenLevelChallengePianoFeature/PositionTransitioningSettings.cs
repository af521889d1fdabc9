using System.Collections.Generic;
using Game.Transitions;
using Ixtarex.Engine;


namespace Game.Scripts.TenLevelChallengePianoFeature
{

	/// <summary>
	/// Position node settings that also accept a target and a delay.
	/// </summary>
	[Component("Scripts/TenLevelChallenge/PositionTransitioningSettings")]
	public class PositionTransitioningSettings : AbsoluteNodePositionSettings
	{
		#region Properties
		public GameObject Target { set => _target = value; }
		/// <summary>
		/// Writes the inherited _delay field.
		/// </summary>
		public Time Delay { set => _delay = value; }
		#endregion

		#region Variables
		private GameObject _target;
		#endregion

		/// <summary>
		/// The property of the target's transform that the animation sets ("localPosition").
		/// </summary>
		public string Key { set; internal get; }

		/// <summary>
		/// Set when the transitioning component starts; the animation sets the value through the
		/// transform either way.
		/// </summary>
		public bool UpdateComponent { set; internal get; }

		/// <summary>
		/// The nodes the animation goes through, in order.
		/// </summary>
		internal List<Data> Nodes { get; } = new List<Data>();

		public void AddNode(Data node) => Nodes.Add(node);

		internal GameObject AnimatedObject => _target;

		internal Time StartDelay => _delay;
	}

}
