namespace Game.Components
{
	/// <summary>
	/// The states of the game's state machine (GFSM).
	/// </summary>
	public enum GameStatesID
	{
		State_Compliancy,
	}
}
