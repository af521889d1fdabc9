namespace Game.Levels
{
	/// <summary>
	/// Tells the player, over the level being played, that the level lines changed.
	/// </summary>
	public class ChangeModeDialog
	{
	}
}
