namespace Game.Scripts.Shuffling
{
    /// <summary>
    /// Shows a shuffle of the board's tiles.
    /// </summary>
    public partial interface IShuffleAnimator
    {
    }
}
