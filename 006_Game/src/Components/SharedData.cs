namespace Game.Components
{
    /// <summary>
    /// The game's shared settings, as components of the world, and its balance data, read from
    /// the world's tables.
    /// </summary>
    public static class SharedData
    {
        public static T Get<T>() where T : class => Find.First<T>();

        public static T Balance<T>() where T : class, new() => new T();
    }
}
