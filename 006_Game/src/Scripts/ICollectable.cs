namespace Game.Scripts
{
    /// <summary>
    /// A board element that a level goal can count when it is collected.
    /// </summary>
    public interface ICollectable
    {
        /// <summary>
        /// A component of the collectable's object (every collectable is a component).
        /// </summary>
        T GetComponent<T>() where T : class;

        /// <summary>
        /// The tag a level goal counts the collectable under.
        /// </summary>
        string CounterTag { get; }

        /// <summary>
        /// How many of it a level goal needs.
        /// </summary>
        int NumForWin { get; }

        string Tag { get; }
    }
}
