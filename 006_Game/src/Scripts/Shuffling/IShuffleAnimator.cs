using Ixtarex.Engine;

namespace Game.Scripts.Shuffling
{
    /// <summary>
    /// Shows a shuffle of the board's tiles.
    /// </summary>
    public partial interface IShuffleAnimator
    {
        /// <summary>
        /// The object whose transform the animation follows during the shuffle.
        /// </summary>
        void SetFollowTransform(GameObject target);
    }
}
