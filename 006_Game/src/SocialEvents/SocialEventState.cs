namespace Game.SocialEvents
{
	/// <summary>
	/// The run of a timed event as its rewarding sees it: started when the event starts, completed
	/// when it stops; the SEM also keeps events postponed, active (participated), expired, or taken
	/// by a partner.
	/// </summary>
	public enum SocialEventState
	{
		Started,
		Completed,
		Active,
		Expired,
		PartnerParticipate,
		Postponed,
	}
}
