using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game.Scripts.Shuffling.ShuffleMethods
{
    /// <summary>
    /// Shuffles the board's tiles among their places, and finds the biggest clusters left.
    /// </summary>
    [Component("Scripts/Shuffling/Shuffle methods/Graph based shuffle")]
    public class GraphBasedShuffleMethod : Component, IShuffleMethod
    {
        public BiggestClusterFinder BiggestClusterFinder { get; } = new BiggestClusterFinder();

        /// <summary>
        /// Each tile goes to the place of another tile, drawn at random.
        /// </summary>
        public IShuffleMethod.Result Shuffle(IEnumerable<Tile> tiles)
        {
            var starts = tiles.ToList();
            var ends = new List<Tile>(starts);
            ends.Shuffle(new System.Random());
            var changes = new Dictionary<Tile, ShuffleChange>();
            for (int i = 0; i < starts.Count; i++)
            {
                changes[starts[i]] = new ShuffleChange(starts[i], ends[i])
                {
                    StartPosition = new Vector2(starts[i].Position.X, starts[i].Position.Y),
                    EndPosition = new Vector2(ends[i].Position.X, ends[i].Position.Y)
                };
            }
            return new IShuffleMethod.Result(changes);
        }
    }
}
