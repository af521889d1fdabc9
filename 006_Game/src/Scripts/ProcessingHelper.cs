using Game.Scripts.Conditions;

namespace Game.Scripts
{
    /// <summary>
    /// Produces what a collected tile gives to the level goals and to the seekers on the board.
    /// </summary>
    public static class ProcessingHelper
    {
        /// <summary>
        /// Counts the collect value on the tile's collection counter, and starts the seeker from
        /// the tile once for each unit of it.
        /// </summary>
        public static void ProduceCollect(Tile tile, int collectValue, TargetSeeker seeker)
        {
            tile.GetComponent<CollectionCounter>()?.Count(tile.CounterTag, collectValue);

            for (int i = 0; i < collectValue; i++)
            {
                seeker.StartSeek(tile);
            }
        }
    }
}
