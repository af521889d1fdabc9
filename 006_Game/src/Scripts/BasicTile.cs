namespace Game.Scripts
{
    /// <summary>
    /// What a tile is at bottom: a plain tile or a booster.
    /// </summary>
    public enum BasicTile
    {
        None,
        Booster
    }
}
