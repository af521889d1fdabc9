namespace Game.SocialEvents.Rewarding
{
    /// <summary>
    /// An event's parameters as the server sends them; an exchange event gives the tokens its
    /// exchange costs.
    /// </summary>
    public class EventParameters
    {
        public ExchangeParameters Exchange { get; set; }

        public class ExchangeParameters
        {
            public int TokensCost { get; set; }
        }
    }
}
