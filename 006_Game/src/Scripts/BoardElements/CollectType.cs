namespace Game.Scripts.BoardElements
{
    /// <summary>
    /// How an attachment leaves the board with its tile.
    /// </summary>
    public enum CollectType
    {
        Collect
    }
}
