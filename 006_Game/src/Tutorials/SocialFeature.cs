namespace Game.Tutorials
{
    /// <summary>
    /// The social switch of Features. Like every switch there it starts off; nothing in the game
    /// turns it on, so the social tutorial is never booted.
    /// </summary>
    public class SocialFeature
    {
        public bool IsSocialEnabled { get; } = false;
    }
}
