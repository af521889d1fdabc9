namespace Game.SocialEvents.Scoring
{
    /// <summary>
    /// Tells that an event counted a collected tile: who counted it, the effect to show and the
    /// tile's tag.
    /// </summary>
    public record CollectTileMessage(string Source, string Effect, string Tag);
}
