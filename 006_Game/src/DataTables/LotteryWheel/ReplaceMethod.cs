namespace Game.DataTables.LotteryWheel
{
    /// <summary>
    /// Where a wheel row's segments come from: the setup's default rows or the level's.
    /// </summary>
    public enum ReplaceMethod
    {
        Default,
        Level
    }
}
