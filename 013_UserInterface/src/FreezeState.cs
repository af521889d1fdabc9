namespace UserInterface
{
    /// <summary>
    /// Whether the touches are frozen (NONE: they reach the screens).
    /// </summary>
    public enum FreezeState
    {
        NONE,
    }
}
