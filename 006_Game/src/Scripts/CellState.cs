namespace Game.Scripts
{
    /// <summary>
    /// What a board cell is going through.
    /// </summary>
    public enum CellState
    {
        None,
        Exploding
    }
}
