namespace Game.PostProgress
{
	/// <summary>
	/// Where the player stands past the last main-line level. Saved by name
	/// (PostProgressStateEnumConverter). A new save starts IDLE, which is not in post-progress:
	/// both names read back to the same value.
	/// </summary>
	public enum PostProgressState
	{
		NotInPostProgress,
		MayNeedNewLevels,
		IDLE = NotInPostProgress
	}
}
