namespace Game.Leaderboard
{
	/// <summary>
	/// The names the leaderboards and the events that feed them go by.
	/// </summary>
	public static class LeaderboardNames
	{
		public const string BattlePass = "BattlePass";
	}
}
