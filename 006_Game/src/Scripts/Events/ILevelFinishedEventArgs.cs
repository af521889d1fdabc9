namespace Game.Scripts.Events
{
    /// <summary>
    /// The payload of a level's end (<see cref="LevelFinishedEventArgs"/>).
    /// </summary>
    public interface ILevelFinishedEventArgs
    {
    }
}
