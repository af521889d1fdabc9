namespace Game.Loader
{
    /// <summary>
    /// Tags the level's board items are known by.
    /// </summary>
    public static class BoardItems
    {
        public const string ITEM_TAG_SEAGULL = "seagull";
    }
}
