namespace Game
{
	/// <summary>
	/// The DLC state the game is told of when a download or its post-processing fails.
	/// </summary>
	public enum GameDLCStep
	{
		STATE_DOWNLOAD_ERROR,
	}
}
