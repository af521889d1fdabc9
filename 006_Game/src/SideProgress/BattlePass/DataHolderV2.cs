namespace Game.SideProgress.BattlePass
{
    /// <summary>
    /// The game's shared data that the battle pass rewards read: the event (TLE) level being played.
    /// </summary>
    public static class DataHolderV2
    {
        public static class TLE
        {
            public static int tle_level;
        }
    }
}
