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
	}

}
