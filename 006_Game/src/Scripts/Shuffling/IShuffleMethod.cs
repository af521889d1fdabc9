using System;
using System.Collections;
using System.Collections.Generic;

namespace Game.Scripts.Shuffling
{
    /// <summary>
    /// A way of rearranging the board's tiles when no move is left.
    /// </summary>
    public partial interface IShuffleMethod
    {
        /// <summary>
        /// Where the method puts the tiles; a method that computes none leaves them in place.
        /// </summary>
        Result Shuffle(IEnumerable<Tile> tiles) => null;

        /// <summary>
        /// Shuffles the tiles as a coroutine: the animator shows the changes, then allTilesShuffled
        /// is called.
        /// </summary>
        IEnumerator Shuffle(List<Tile> tiles, IShuffleAnimator animator, Action allTilesShuffled)
        {
            var result = Shuffle(tiles);
            if (result != null)
                yield return animator.Animate(result.Changes);
            allTilesShuffled?.Invoke();
        }
    }
}
