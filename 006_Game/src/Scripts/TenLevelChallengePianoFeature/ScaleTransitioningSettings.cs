using System.Collections.Generic;
using Game.Transitions;
using Ixtarex.Engine;


namespace Game.Scripts.TenLevelChallengePianoFeature
{

	/// <summary>
	/// Scale node settings that also accept a target and a delay.
	/// </summary>
	[Component("Scripts/TenLevelChallenge/ScaleTransitioningSettings")]
	public class ScaleTransitioningSettings : AbsoluteNodeScaleSettings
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

		internal GameObject AnimatedObject => _target;

		internal Time StartDelay => _delay;

		/// <summary>
		/// The nodes the animation goes through, in order; as for positions, Key names the
		/// transform's property ("localScale") and UpdateComponent is only kept.
		/// </summary>
		internal List<Data> Nodes { get; } = new List<Data>();

		public void AddNode(Data node) => Nodes.Add(node);

		public string Key { set; internal get; }

		public bool UpdateComponent { set; internal get; }
	}

}
