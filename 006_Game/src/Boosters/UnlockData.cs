namespace Game.Boosters
{
	/// <summary>
	/// When a tool unlocks: the level the player reaches.
	/// </summary>
	public class UnlockData
	{
		public int UnlockLevelReached { get; }

		public UnlockData(int unlockLevelReached)
		{
			UnlockLevelReached = unlockLevelReached;
		}
	}
}
