namespace Game.Scripts.Events
{
    /// <summary>
    /// The names of the events one listens to through EventManager.AddEventListener.
    /// </summary>
    public static class EventMessages
    {
        public static class Events
        {
            public const string LEVEL_STARTED = "LevelStarted";
            public const string LEVEL_START_PIECES_CREATED = "LevelStartPiecesCreated";
            public const string STAGED_LEVEL_LAND_ON_TOP_SCENE = "StagedLevelLandOnTopScene";
        }
    }
}
