namespace Game.Scripts
{
    /// <summary>
    /// The game's current state: the level shown on top.
    /// </summary>
    public static class StateManager
    {
        public static Level topLevel;
    }
}
