using System.Collections;
using System.Collections.Generic;

namespace Game.Scripts.Shuffling
{
    public partial interface IShuffleAnimator
    {
        /// <summary>
        /// Shows the tiles going where the shuffle puts them; yielded by a coroutine.
        /// </summary>
        IEnumerator Animate(IDictionary<Tile, ShuffleChange> changes);
    }
}
