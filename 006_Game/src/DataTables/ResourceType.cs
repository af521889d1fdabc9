namespace Game.DataTables
{
    /// <summary>
    /// The collectable resources a named reward can add to; the game's tables name none yet.
    /// </summary>
    public enum ResourceType
    {
    }
}
