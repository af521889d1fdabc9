namespace Game.Tracking
{
    public static class GameTracking
    {
        /// <summary>
        /// The life currencies as the tracking names them, numbered as CurrencyType.
        /// </summary>
        public enum Life
        {
            Life,
            InfiniteLife
        }
    }
}
