namespace Game.LevelEnd
{
	/// <summary>
	/// The state of the level-end sequence; it is Inactive until the sequence starts.
	/// </summary>
	public enum LevelEndState
	{
		Inactive,
	}
}
