using Ixtarex.Engine;

namespace Game.Components
{
	[Component("Components/GFSM", false)]
	public class GFSM : Component
	{
		/// <summary>
		/// The state the game's state machine is in: the one last activated.
		/// </summary>
		public GameStatesID ActiveState { get; private set; }

		public void ActivateState(GameStatesID state) => ActiveState = state;
	}
}
