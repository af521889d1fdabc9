using System.Collections.Generic;

namespace Game.Scripts.Shuffling
{
    public partial interface IShuffleMethod
    {
        /// <summary>
        /// A shuffle's outcome: where each tile goes.
        /// </summary>
        public class Result
        {
            public Result(IDictionary<Tile, ShuffleChange> changes)
            {
                Changes = changes;
            }

            public IDictionary<Tile, ShuffleChange> Changes { get; }
        }
    }
}
