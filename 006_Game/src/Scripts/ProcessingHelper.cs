namespace Game.Scripts
{
    /// <summary>
    /// Produces what a collected tile gives to the seekers on the board.
    /// </summary>
    public static class ProcessingHelper
    {
        /// <summary>
        /// Starts the seeker from the collected tile once for each unit of its collect value.
        /// </summary>
        public static void ProduceCollect(Tile tile, int collectValue, TargetSeeker seeker)
        {
            for (int i = 0; i < collectValue; i++)
            {
                seeker.StartSeek(tile);
            }
        }
    }
}
