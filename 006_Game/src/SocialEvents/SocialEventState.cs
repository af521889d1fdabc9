namespace Game.SocialEvents
{
	/// <summary>
	/// The run of a timed event as its rewarding sees it: started when the event starts, completed
	/// when it stops.
	/// </summary>
	public enum SocialEventState
	{
		Started,
		Completed,
	}
}
