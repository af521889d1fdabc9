namespace Game.Components
{
    /// <summary>
    /// The flags of a story that the player's progression answers.
    /// </summary>
    public enum Flags
    {
        Visible
    }
}
