namespace Game.Scripts.Stages
{
    /// <summary>
    /// Something a stage does on a trigger ("game_start", an event's start).
    /// </summary>
    public abstract class GameCommand
    {
        /// <summary>
        /// Runs the command; true when it ran.
        /// </summary>
        public abstract bool Execute();
    }
}
