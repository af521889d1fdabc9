namespace Game.Characters
{
    /// <summary>
    /// The mode the game is in: its top scene (the map), the levels, or the lobby before a level.
    /// </summary>
    public enum GameMode
    {
        TopScene,
        Levels,
        PreLobby
    }
}
