namespace Game.Scripts.Events
{
	/// <summary>
	/// Where the game's time runs: Game while a level is played.
	/// </summary>
	public enum TimeMode
	{
		Game,
	}
}
