namespace Game.Scripts.Shuffling
{
    /// <summary>
    /// A way of rearranging the board's tiles when no move is left.
    /// </summary>
    public partial interface IShuffleMethod
    {
    }
}
