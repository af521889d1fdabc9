namespace Game.Scripts.Events
{
	/// <summary>
	/// How the player left a level when the game restarts; an exit that is neither is left unset.
	/// </summary>
	public enum ExitType
	{
		Restart = 1,
		Next,
	}
}
