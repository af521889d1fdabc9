namespace Game.Scripts
{
    /// <summary>
    /// A board element that a level goal can count when it is collected.
    /// </summary>
    public interface ICollectable
    {
    }
}
