namespace Game.Scripts
{
    /// <summary>
    /// How a level's board is filled: its tiles fall from spawning points, or are laid out once.
    /// </summary>
    public enum BoardType
    {
        Falling,
        NonFalling
    }
}
