namespace Game.Tutorials
{
    /// <summary>
    /// The companions switch of Features. Like every switch there it starts off; nothing in the
    /// game turns it on, so the companion tutorials are never booted.
    /// </summary>
    public class CompanionsRootFeature
    {
        public bool AreCompanionsEnabled { get; } = false;
    }
}
