namespace Game.Levels
{
	/// <summary>
	/// Chooses the level that is current after the level lines have changed.
	/// </summary>
	public interface ICanUpdateCurrentLevel
	{
		void UpdateCurrentLevel();
	}
}
