namespace Game.SocialEvents
{
	/// <summary>
	/// The event types the server names in an event JSON's "Type", one for each event class that
	/// carries BackEndEvent.
	/// </summary>
	public static class LiveOpsConstants
	{
		public const string ProgressEvent = "ProgressEvent";
		public const string DegradingWinStreakEvent = "DegradingWinStreakEvent";
		public const string TriggerPowerUpLeaderboardEvent = "TriggerPowerUpLeaderboardEvent";
		public const string CollectionSagaMapEvent = "CollectionSagaMapEvent";
		public const string CollectionEvent = "CollectionEvent";
		public const string WinStreakEvent = "WinStreakEvent";
	}
}
