namespace Game.Scripts
{
    /// <summary>
    /// A board item that a rope can hold.
    /// </summary>
    public interface IRopable
    {
    }
}
