namespace Game.Items
{
    /// <summary>
    /// An inventory item used up after a number of uses.
    /// </summary>
    public interface IConsumable
    {
        int Uses { get; }
    }
}
