namespace Game.LevelEnd
{
	/// <summary>
	/// The arguments of a change of the level-end sequence's state.
	/// </summary>
	public interface ILevelEndStateChangedEventArgs
	{
	}
}
