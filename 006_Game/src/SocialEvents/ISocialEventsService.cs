namespace Game.SocialEvents
{
    /// <summary>
    /// The game's social events service (the SEM): each event's rewarding hands it the state the
    /// event stands in once read.
    /// </summary>
    public interface ISocialEventsService
    {
        SocialEventState ContestState { set; }
    }
}
