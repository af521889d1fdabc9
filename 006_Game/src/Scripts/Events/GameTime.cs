namespace Game.Scripts.Events
{
	/// <summary>
	/// Where the game's time runs.
	/// </summary>
	public class GameTime
	{
		public TimeMode CurrentMode { get; set; }
	}
}
