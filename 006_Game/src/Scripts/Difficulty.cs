namespace Game.Scripts
{
    /// <summary>
    /// A level's difficulty, as the level is given it.
    /// </summary>
    public enum Difficulty
    {
    }
}
