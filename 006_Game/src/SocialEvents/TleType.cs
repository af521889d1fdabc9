namespace Game.SocialEvents
{
	/// <summary>
	/// The kind of timed event that the event-state tracking reports beside its income source.
	/// </summary>
	public enum TleType
	{
	}
}
