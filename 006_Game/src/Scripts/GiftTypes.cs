namespace Game.Scripts
{
    /// <summary>
    /// The kinds of gift a server message can pay.
    /// </summary>
    public enum GiftTypes
    {
        Currency,
        Event,
        Revive
    }
}
