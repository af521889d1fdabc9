namespace Game.Components
{
    /// <summary>
    /// The game's shared settings and balance data, as components of the world.
    /// </summary>
    public static class SharedData
    {
        public static T Get<T>() where T : class => Find.First<T>();

        public static T Balance<T>() where T : class => Find.First<T>();
    }
}
