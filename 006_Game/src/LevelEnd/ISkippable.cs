namespace Game.LevelEnd
{
    /// <summary>
    /// Something the player can cut short: the level-end sequence and the in-level encouragements.
    /// </summary>
    public interface ISkippable
    {
        void Skip();
    }
}
