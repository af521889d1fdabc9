namespace Game.Scripts
{
    /// <summary>
    /// The states a level's play goes through, from before the first move to its end.
    /// </summary>
    public enum GameState
    {
        PreGame,
        GamePlay,
        Paused,
        InGameMenu,
        GamePlayReview,
        LevelFinished,
        LevelFailed
    }
}
