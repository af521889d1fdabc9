namespace Game.DataTables
{
    /// <summary>
    /// Settings the game reads from the config table (ConfigDataTable), by the row of each
    /// setting's name.
    /// </summary>
    public static class Config
    {
        /// <summary>
        /// The time span in which the level table's overridden levels are configured.
        /// </summary>
        public static class LevelOverride
        {
            public static string LevelOverrideStartTime => Game.Components.Find.First<ConfigDataTable>()?.TryGetValue<string>(nameof(LevelOverrideStartTime));

            public static string LevelOverrideEndTime => Game.Components.Find.First<ConfigDataTable>()?.TryGetValue<string>(nameof(LevelOverrideEndTime));
        }
    }
}
